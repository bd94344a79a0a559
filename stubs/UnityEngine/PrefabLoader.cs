// Stand-in for the Unity engine (UnityEngine): reads prefab files (Resources/<path>.prefab, XML) into
// templates - GameObject trees that get no messages until Instantiate copies them.
//   <GameObject name= tag= active= position="x y z" rotation="euler x y z" scale="x y z">
//     <ComponentClass field="value" ...> <SerializableField a= .../> <ArrayField><Item .../></ArrayField> </ComponentClass>
//     <GameObject ...> (children) </GameObject>
//   </GameObject>
// Values: numbers, bools, strings, enum names; Vector2/Vector3/Color/Rect as space-separated numbers,
// Quaternion as Euler angles; AudioClip/AnimationClip as "Name:length"; arrays and Lists
// space-separated (Vector2/Vector3/Quaternion arrays as a run of 2/3/3 numbers a item, Color/Rect
// arrays 4 a item, or items separated by commas); a GameObject,
// Transform or component names an object of this prefab (first by name in document order, or a
// slash path from the root) or else a Resources path of another prefab.
// Animation: clips="Name:length ..." (the first is the default clip).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unity builds prefabs from its own serialized assets, not XML files; this loader reads only
	/// the XML format described above, and the templates it returns get no messages.
	/// </summary>
	internal static class PrefabLoader
	{
		static readonly Dictionary<string, GameObject> sTemplates = new Dictionary<string, GameObject>();
		static Dictionary<string, Type> sTypes;

		class Context
		{
			public string File;
			public GameObject Root;
			public readonly List<GameObject> Objects = new List<GameObject>();
		}

		internal static GameObject Load(string path)
		{
			if (sTemplates.TryGetValue(path, out GameObject cached)) return cached;
			string file = Path.Combine(Resources.Root, path + ".prefab");
			if (!File.Exists(file)) return sTemplates[path] = null;

			Context ctx = new Context { File = file };
			List<(Component, XElement)> pending = new List<(Component, XElement)>();
			bool building = Engine.sBuildingTemplate;
			Engine.sBuildingTemplate = true;
			try
			{
				XElement root = XDocument.Load(file).Root;
				if (root.Name.LocalName != "GameObject") throw Error(ctx, "the root element must be <GameObject>");
				ctx.Root = Build(root, null, ctx, pending);
				sTemplates[path] = ctx.Root;                // other prefabs may refer back to this one
				foreach ((Component c, XElement e) in pending)
				{
					Apply(c, e, ctx);                       // first, so an Animation's wrapMode reaches its clips' states
					if (c is Animation anim && e.Attribute("clips") != null)
						anim.SetClips(e.Attribute("clips").Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
							.Select(s => (AnimationClip)ParseClip(s, typeof(AnimationClip), ctx)).ToList());
				}
			}
			catch
			{
				sTemplates.Remove(path);
				throw;
			}
			finally { Engine.sBuildingTemplate = building; }
			return ctx.Root;
		}

		static readonly string[] GameObjectAttributes = { "name", "tag", "active", "position", "rotation", "scale" };

		static GameObject Build(XElement e, Transform parent, Context ctx, List<(Component, XElement)> pending)
		{
			GameObject go = new GameObject((string)e.Attribute("name") ?? "GameObject");
			ctx.Objects.Add(go);
			foreach (XAttribute a in e.Attributes())
				if (!GameObjectAttributes.Contains(a.Name.LocalName)) throw Error(ctx, "unknown GameObject attribute '" + a.Name.LocalName + "' on '" + go.name + "'");
			if (e.Attribute("tag") != null) go.tag = e.Attribute("tag").Value;
			if (e.Attribute("active") != null) go.mActiveSelf = (bool)Parse(e.Attribute("active").Value, typeof(bool), ctx);
			Transform t = go.transform;
			if (parent != null) { t.mParent = parent; parent.mChildren.Add(t); }
			if (e.Attribute("position") != null) t.localPosition = (Vector3)Parse(e.Attribute("position").Value, typeof(Vector3), ctx);
			if (e.Attribute("rotation") != null) t.localRotation = (Quaternion)Parse(e.Attribute("rotation").Value, typeof(Quaternion), ctx);
			if (e.Attribute("scale") != null) t.localScale = (Vector3)Parse(e.Attribute("scale").Value, typeof(Vector3), ctx);

			HashSet<Component> required = new HashSet<Component>();   // added by [RequireComponent], not yet listed
			foreach (XElement child in e.Elements())
			{
				if (child.Name.LocalName == "GameObject") { Build(child, t, ctx, pending); continue; }
				Type type = ComponentType(child.Name.LocalName) ?? throw Error(ctx, "unknown component <" + child.Name.LocalName + "> on '" + go.name + "'");
				Component c = type == typeof(Transform) ? t : required.FirstOrDefault(r => r.GetType() == type);
				if (c != null) required.Remove(c);
				else
				{
					List<Component> before = new List<Component>(go.mComponents);
					c = go.AddComponent(type);
					foreach (Component added in go.mComponents) if (added != c && !before.Contains(added)) required.Add(added);
				}
				pending.Add((c, child));
			}
			return go;
		}

		static Type ComponentType(string name)
		{
			if (sTypes == null || !sTypes.ContainsKey(name))
			{
				LoadReferencedAssemblies();
				sTypes = new Dictionary<string, Type>();
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
					foreach (Type t in types)
						if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (!sTypes.ContainsKey(t.Name) || t.Namespace == null))
							sTypes[t.Name] = t;
				}
			}
			return sTypes.TryGetValue(name, out Type type) ? type : null;
		}

		// The game's and the GUI package's classes may live in assemblies nothing has touched yet.
		static void LoadReferencedAssemblies()
		{
			HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (AssemblyName r in a.GetReferencedAssemblies())
					if (!r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft") && loaded.Add(r.Name))
						try { Assembly.Load(r); } catch (Exception) { }
		}

		// Sets fields from attributes; [Serializable] fields and arrays from child elements.
		static void Apply(object target, XElement e, Context ctx)
		{
			Type type = target.GetType();
			foreach (XAttribute a in e.Attributes())
			{
				string name = a.Name.LocalName;
				if (target is Animation && name == "clips") continue;
				MemberInfo m = Member(type, name, ctx);
				SetMember(target, m, Parse(a.Value, MemberType(m), ctx));
			}
			foreach (XElement child in e.Elements())
			{
				MemberInfo m = Member(type, child.Name.LocalName, ctx);
				Type ft = MemberType(m);
				Type item = ItemType(ft);
				object value;
				if (item == null)
				{
					value = Activator.CreateInstance(ft, true);
					Apply(value, child, ctx);
				}
				else
				{
					List<object> items = new List<object>();
					foreach (XElement x in child.Elements())
					{
						object v = Activator.CreateInstance(item, true);
						Apply(v, x, ctx);
						items.Add(v);
					}
					value = MakeList(ft, item, items);
				}
				SetMember(target, m, value);
			}
		}

		static MemberInfo Member(Type type, string name, Context ctx)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null && f.IsPublic) return f;
			}
			PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			return p != null && p.CanWrite ? p : throw Error(ctx, "unknown field '" + name + "' of " + type.Name);
		}
		static Type MemberType(MemberInfo m)
		{
			return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
		}
		static void SetMember(object target, MemberInfo m, object value)
		{
			if (m is FieldInfo f) f.SetValue(target, value);
			else ((PropertyInfo)m).SetValue(target, value);
		}

		static Type ItemType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}
		static object MakeList(Type listType, Type item, List<object> items)
		{
			if (listType.IsArray)
			{
				Array a = Array.CreateInstance(item, items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
				return a;
			}
			IList list = (IList)Activator.CreateInstance(listType);
			foreach (object o in items) list.Add(o);
			return list;
		}

		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		static object Parse(string s, Type t, Context ctx)
		{
			try
			{
				Type item = ItemType(t);
				if (item != null)
				{
					int arity = item == typeof(Vector2) ? 2 : item == typeof(Vector3) || item == typeof(Quaternion) ? 3 : item == typeof(Color) || item == typeof(Rect) ? 4 : 1;
					string[] parts = s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
					if (s.Contains(",")) parts = s.Split(',').Select(p => p.Trim()).Where(p => p != "").ToArray();
					else if (arity > 1)
					{
						if (parts.Length % arity != 0) throw new FormatException("groups of " + arity + " numbers expected");
						parts = Enumerable.Range(0, parts.Length / arity).Select(i => string.Join(" ", parts, i * arity, arity)).ToArray();
					}
					return MakeList(t, item, parts.Select(p => Parse(p, item, ctx)).ToList());
				}
				if (t == typeof(string)) return s;
				if (t == typeof(bool)) return s == "1" || (s != "0" && bool.Parse(s));
				if (t.IsEnum) return Enum.Parse(t, s, true);
				if (t.IsPrimitive) return Convert.ChangeType(s, t, Inv);
				if (t == typeof(Vector2)) { float[] n = Numbers(s, 2); return new Vector2(n[0], n[1]); }
				if (t == typeof(Vector3)) { float[] n = Numbers(s, 3); return new Vector3(n[0], n[1], n[2]); }
				if (t == typeof(Quaternion)) { float[] n = Numbers(s, 3); return Quaternion.Euler(n[0], n[1], n[2]); }
				if (t == typeof(Rect)) { float[] n = Numbers(s, 4); return new Rect(n[0], n[1], n[2], n[3]); }
				if (t == typeof(Color)) { float[] n = Numbers(s, 3, 4); return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f); }
				if (t == typeof(AudioClip) || t == typeof(AnimationClip)) return ParseClip(s, t, ctx);
				if (t == typeof(TextAsset)) return Resources.Load(s, typeof(TextAsset)) ?? throw Error(ctx, "no text asset '" + s + "'");
				if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return Reference(s, t, ctx);
			}
			catch (Exception ex) when (!(ex is PrefabException))
			{
				throw Error(ctx, "cannot read '" + s + "' as " + t.Name + " (" + ex.Message + ")");
			}
			throw Error(ctx, "fields of type " + t.Name + " are not supported");
		}

		static float[] Numbers(string s, int count, int max = 0)
		{
			float[] n = s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, Inv)).ToArray();
			if (n.Length != count && n.Length != max) throw new FormatException(count + " numbers expected");
			return n;
		}

		static Object ParseClip(string s, Type t, Context ctx)
		{
			int colon = s.LastIndexOf(':');
			if (colon < 0) throw Error(ctx, "clip '" + s + "' needs Name:length");
			string name = s.Substring(0, colon);
			float length = float.Parse(s.Substring(colon + 1), Inv);
			return t == typeof(AudioClip) ? new AudioClip(name, length) : (Object)new AnimationClip(name, length);
		}

		static Object Reference(string s, Type t, Context ctx)
		{
			if (s == "") return null;
			GameObject go = null;
			if (s.Contains("/"))
			{
				Transform found = ctx.Root.transform.FindChild(s);
				if (found == null && s.StartsWith(ctx.Root.name + "/")) found = ctx.Root.transform.FindChild(s.Substring(ctx.Root.name.Length + 1));
				go = found?.gameObject;
			}
			if (go == null) go = ctx.Objects.FirstOrDefault(o => o.name == s);
			if (go == null) go = Load(s);
			if (go == null) throw Error(ctx, "'" + s + "' is neither an object of this prefab nor a Resources prefab");
			if (t == typeof(GameObject)) return go;
			return go.GetComponent(t) ?? throw Error(ctx, "'" + s + "' has no " + t.Name);
		}

		class PrefabException : Exception { public PrefabException(string m) : base(m) { } }
		static Exception Error(Context ctx, string message) { return new PrefabException(ctx.File + ": " + message); }
	}
}
