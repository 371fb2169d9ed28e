// Stand-in for the engine's BoxCollider: only its size.
namespace UnityEngine
{
	public class BoxCollider : Component
	{
		public Vector3 size;
	}
}
