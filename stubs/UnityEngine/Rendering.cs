// Stand-in for the Unity engine (UnityEngine): cameras, lights, renderers, meshes, materials and
// the debug GUI - they hold values; nothing is drawn.
namespace UnityEngine
{
	public enum TransparencySortMode { Default = 0, Orthographic = 2 }

	public sealed class Camera : Behaviour
	{
		public float fov = 60f;
		public TransparencySortMode transparencySortMode;

		/// <summary>The first active, enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.sObjects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		// A pinhole camera looking down its forward axis.
		public Ray ScreenPointToRay(Vector3 p)
		{
			float dx = p.x / Screen.width * 2f - 1f, dy = p.y / Screen.height * 2f - 1f;
			float t = Mathf.Sin(fov * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fov * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			return new Ray(transform.position, transform.rotation * new Vector3(dx * t * aspect, dy * t, 1f));
		}
	}

	public sealed class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	public class Material : Object
	{
		public Shader shader;
	}
	public sealed class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub, unlike Unity, which gives null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[] { new Material() };
	}
	public sealed class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public sealed class ParticleSystem : Component
	{
		public void Stop() { }
	}

	public static class GUI
	{
		/// <summary>
		/// This stub never reports a click, unlike Unity, where Button returns true when clicked;
		/// SelectionGrid likewise always returns the given selection.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return selected; }
	}
}
