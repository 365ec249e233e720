// Stand-in for the Unity engine's rendering types: renderers, materials, textures, meshes and cameras hold their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;
		[NonSerialized] bool instanced;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; }
		}

		// Like the engine, the first read makes a copy of the shared material for this renderer alone.
		public Material material
		{
			get
			{
				if (!instanced)
				{
					shared = shared != null ? new Material(shared) : new Material((Shader)null);
					instanced = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				instanced = true;
			}
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Vector3 size = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds.size : Vector3.zero;
				// The box is centred on the transform's position, ignoring rotation and the mesh's
				// own centre, unlike Unity, whose bounds enclose the mesh as it is placed in the
				// world.
				return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class Material : Object
	{
		Dictionary<string, object> properties = new Dictionary<string, object>();

		Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			properties = new Dictionary<string, object>(source.properties);
			name = source.name;
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Color GetColor(string propertyName)
		{
			return properties.TryGetValue(propertyName, out object v) ? (Color)v : Color.white;
		}

		public void SetColor(string propertyName, Color color)
		{
			properties[propertyName] = color;
		}

		public Texture GetTexture(string propertyName)
		{
			return properties.TryGetValue(propertyName, out object v) ? (Texture)v : null;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			properties[propertyName] = texture;
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name gives a new shader in this stub, even one that names no shader, where Unity
			// returns null.
			return new Shader { name = name };
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class TextAsset : Object
	{
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void RecalculateBounds()
		{
			var b = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in vertices)
				b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		[NonSerialized] bool instanced;

		public Mesh sharedMesh
		{
			get { return shared; }
			set { shared = value; }
		}

		// Like the engine, the first read makes a copy of the shared mesh for this filter alone.
		public Mesh mesh
		{
			get
			{
				if (!instanced)
				{
					shared = shared != null ? (Mesh)Instantiate(shared) : new Mesh();
					instanced = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				instanced = true;
			}
		}
	}

	public class Camera : Behaviour
	{
		float aspect_ = -1;

		public float orthographicSize { get; set; } = 5;

		public float aspect
		{
			get { return aspect_ > 0 ? aspect_ : (float)Screen.width / Screen.height; }
			set { aspect_ = value; }
		}

		public static Camera main
		{
			get
			{
				// The first enabled camera on an active object is taken, whatever its tag; Unity's
				// main camera is one tagged MainCamera.
				foreach (GameObject go in Engine.objects)
					foreach (Camera camera in go.GetComponents(typeof(Camera)))
						if (camera.enabled && go.activeInHierarchy)
							return camera;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		// An orthographic view: the screen's height spans twice orthographicSize around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = orthographicSize * 2 / Screen.height;
			return transform.position + transform.rotation * new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.rotation * Vector3.forward);
		}
	}

	public sealed class GUITexture : Behaviour
	{
		public Rect pixelInset { get; set; }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
