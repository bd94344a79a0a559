// Stand-in for the Unity engine (UnityEngine): the base Object with Unity's null semantics,
// Destroy / DestroyImmediate / Instantiate.
namespace UnityEngine
{
	public class Object
	{
		static int sNextId;
		internal bool mDestroyed;
		string mName = "";
		readonly int mId = ++sNextId;

		public virtual string name { get { return mName; } set { mName = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && mDestroyed); }
		public override int GetHashCode() { return mId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		/// <summary>
		/// The body is empty here, while in Unity the object survives scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original); }
	}
}
