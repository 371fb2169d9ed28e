// The host program's part (the engine's player loop), for the example and the tests: Awake as a
// component is added, Start before its first Update, frames that advance Time.time and run Update,
// due Invokes and coroutines, a new scene, and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityHost
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public float until;
			public int frame;
		}

		class Call
		{
			public MonoBehaviour owner;
			public string methodName;
			public float at;
		}

		static HashSet<Component> started = new HashSet<Component>();
		static List<Call> calls = new List<Call>();
		static List<Routine> routines = new List<Routine>();
		static int frameCount;

		public static float deltaTime = 1f / 30f;

		/// <summary>Drops every object, pending call and coroutine, and sets the clock to 0.</summary>
		public static void newScene()
		{
			foreach (GameObject o in GameObject.all.ToArray())
				destroy(o);
			calls.Clear();
			routines.Clear();
			started.Clear();
			Time.time = 0;
			Input.touches.Clear();
			Input.mouseButtons = new bool[3];
			Input.lastMouseButtons = new bool[3];
		}

		internal static void destroy(GameObject o)
		{
			o.destroyed = true;
			foreach (Component component in o.components)
				component.destroyed = true;
			GameObject.all.Remove(o);
		}

		public static void step(int frames = 1)
		{
			for (int n = 0; n < frames; n++)
			{
				frameCount++;
				Time.time += deltaTime;
				List<Component> live = new List<Component>();
				foreach (GameObject o in GameObject.all.ToArray())
					if (o.activeInHierarchy)
						live.AddRange(o.components);
				foreach (Component component in live)
					if (started.Add(component))
						call(component, "Start");
				foreach (Component component in live)
					call(component, "Update");
				foreach (Call due in calls.ToArray())
				{
					if (due.at > Time.time)
						continue;
					calls.Remove(due);
					if (due.owner != null)
						call(due.owner, due.methodName);
				}
				foreach (Routine routine in routines.ToArray())
					if (routines.Contains(routine) && ready(routine))
						advance(routine);
				Array.Copy(Input.mouseButtons, Input.lastMouseButtons, 3);
			}
		}

		static bool ready(Routine routine)
		{
			// Only a destroyed owner ends a routine here, but the engine also stops a behaviour's
			// coroutines when its object is deactivated.
			if ((object)routine.owner != null && routine.owner == null)
			{
				routines.Remove(routine);
				return false;
			}
			if (routine.wait is WWW www)
				return www.isDone;
			if (routine.wait is WaitForSeconds)
				return Time.time >= routine.until;
			return frameCount > routine.frame;
		}

		static void advance(Routine routine)
		{
			if (!routine.body.MoveNext())
			{
				routines.Remove(routine);
				return;
			}
			routine.wait = routine.body.Current;
			routine.frame = frameCount;
			if (routine.wait is WaitForSeconds seconds)
				routine.until = Time.time + seconds.seconds;
		}

		/// <summary>Runs the routine up to its first yield now, and on through the frames.</summary>
		public static void startCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine routine = new Routine { owner = owner, body = body };
			routines.Add(routine);
			advance(routine);
		}

		internal static void stopCoroutines(MonoBehaviour owner)
		{
			routines.RemoveAll(routine => (object)routine.owner == owner);
		}

		internal static void invoke(MonoBehaviour owner, string methodName, float delay)
		{
			calls.Add(new Call { owner = owner, methodName = methodName, at = Time.time + delay });
		}

		internal static void call(Component component, string methodName)
		{
			MethodInfo method = findMethod(component.GetType(), methodName, false);
			// A Start that returns IEnumerator is called, but the coroutine it returns is dropped,
			// whereas the engine runs such a Start as a coroutine.
			if (method != null && method.GetParameters().Length == 0)
				method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		/// <summary>The named method, public or not, with one parameter when a value comes.</summary>
		internal static MethodInfo findMethod(Type type, string methodName, bool withValue)
		{
			MethodInfo fallback = null;
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name != methodName || method.GetParameters().Length > 1)
						continue;
					if ((method.GetParameters().Length == 1) == withValue)
						return method;
					fallback = fallback ?? method;
				}
			return fallback;
		}
	}
}
