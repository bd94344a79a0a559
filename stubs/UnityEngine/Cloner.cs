// Stand-in for the Unity engine (UnityEngine): Instantiate - deep copy of a GameObject tree with its
// components' fields; references inside the tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Instantiate here copies fields by reflection and does not run Unity's serializer.
	/// </summary>
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Object Instantiate(Object original)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// Any Object that is neither a GameObject nor a component gets an ArgumentException in
			// this stub, unlike Unity, whose Instantiate also clones other asset objects such as
			// ScriptableObjects and materials.
			if (source == null) throw new ArgumentException("Instantiate supports GameObjects and components only: " + original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject copy;
			bool building = Engine.sBuildingTemplate;
			Engine.sBuildingTemplate = true;                // build quietly, go live at the end
			try { copy = CopyTree(source.transform, null, map, pairs).gameObject; }
			finally { Engine.sBuildingTemplate = building; }

			Transform ct = copy.transform, st = source.transform;
			ct.localPosition = st.position;
			ct.localRotation = st.rotation;
			ct.localScale = st.localScale;
			copy.name = source.name + "(Clone)";

			foreach ((Component from, Component to) in pairs)
			{
				if (to is Behaviour b) b.SetEnabledSilently(((Behaviour)from).enabled);
				for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Fields))
						if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) CopyField(f, from, to, map);
				to.EngineCopyFrom(from);
			}

			if (!building)
			{
				Engine.Walk(ct, t => Engine.MakeLive(t.gameObject));
				if (copy.activeInHierarchy)
					Engine.Walk(ct, t =>
					{
						if (!t.gameObject.activeInHierarchy) return;
						foreach (Component c in t.gameObject.mComponents.ToArray()) Engine.Wake(c);
					});
			}
			return map[original];
		}

		static Transform CopyTree(Transform source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject sg = source.gameObject;
			GameObject g = new GameObject(sg.name) { tag = sg.tag };
			g.mActiveSelf = sg.mActiveSelf;
			Transform t = g.transform;
			t.localPosition = source.localPosition;
			t.localRotation = source.localRotation;
			t.localScale = source.localScale;
			if (parent != null) { t.mParent = parent; parent.mChildren.Add(t); }
			map[sg] = g;
			map[source] = t;
			foreach (Component c in sg.mComponents)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component nc = Engine.CreateComponent(g, c.GetType());
				map[c] = nc;
				pairs.Add((c, nc));
			}
			foreach (Transform child in source.mChildren) CopyTree(child, t, map, pairs);
			return t;
		}

		static void CopyField(FieldInfo f, object from, object to, Dictionary<Object, Object> map)
		{
			object v = f.GetValue(from);
			if (Copyable(f.FieldType)) f.SetValue(to, CopyValue(v, f.FieldType, map));
		}

		// What Unity serialises: values, strings, engine objects, [Serializable] classes, arrays and Lists of those.
		static bool Copyable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t);
		}
		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is string || v.GetType().IsValueType) return v;
			if (v is Array a)
			{
				Type et = a.GetType().GetElementType();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map), i);
				return na;
			}
			if (v is IList list)
			{
				Type et = v.GetType().GetGenericArguments()[0];
				IList nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) nl.Add(CopyValue(item, et, map));
				return nl;
			}
			object copy = Activator.CreateInstance(v.GetType(), true);
			for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) CopyField(f, v, copy, map);
			return copy;
		}
	}
}
