// Stand-in for the engine's GameObject: components, active state, tag and layer, look-ups by name
// and tag, and SendMessage/BroadcastMessage to the named method of every component.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool active = true;

		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			// Awake runs at once here, even on an inactive object; the engine defers it until the
			// object becomes active.
			UnityHost.call(component, "Awake");
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in components)
				if (component is T found)
					return found;
			return null;
		}

		public void SetActive(bool value)
		{
			// Only the flag changes: no OnEnable or OnDisable is sent, though the engine sends
			// them.
			active = value;
		}

		public bool activeSelf { get { return active; } }

		internal bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!receive(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = receive(methodName, value);
			foreach (Transform child in transform)
				child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool receive(string methodName, object value)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				MethodInfo method = UnityHost.findMethod(component.GetType(), methodName, value != null);
				if (method == null)
					continue;
				object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
				method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
				received = true;
			}
			return received;
		}

		public static GameObject Find(string name)
		{
			return all.Find(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null here, unlike the engine, which throws.
			return all.Find(o => o.tag == tag && o.activeInHierarchy);
		}
	}
}
