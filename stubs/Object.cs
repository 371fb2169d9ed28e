// Stand-in for the engine's UnityEngine.Object: a name, DontDestroyOnLoad, and the engine's rule
// that a destroyed object compares equal to null.
namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject owner = target as GameObject ?? ((Component)target).gameObject;
			owner.keepOnLoad = true;
		}

		static bool isNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (isNull(a) || isNull(b))
				return isNull(a) && isNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
