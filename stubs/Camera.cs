// Stand-in for the engine's Camera, orthographic: its view is orthographicSize high on each side of
// its position, and as wide as the screen's aspect makes it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Component
	{
		public float orthographicSize = 1;

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (GameObject o in GameObject.all)
					if (o.activeInHierarchy && o.GetComponent<Camera>() != null)
						cameras.Add(o.GetComponent<Camera>());
				return cameras.ToArray();
			}
		}

		Vector3 viewSize { get { return new Vector3(2 * orthographicSize * Screen.width / Screen.height, 2 * orthographicSize, 1); } }

		public Vector3 WorldToViewportPoint(Vector3 point)
		{
			Vector3 offset = point - transform.position;
			return new Vector3(offset.x / viewSize.x + 0.5f, offset.y / viewSize.y + 0.5f, offset.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 point)
		{
			return transform.position + new Vector3((point.x - 0.5f) * viewSize.x, (point.y - 0.5f) * viewSize.y, point.z);
		}
	}
}
