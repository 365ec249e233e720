// Stands in for EZ GUI / SpriteManager 2 (AnBSoft): the sprite base classes and their mesh.
using System;
using UnityEngine;

public class SpriteMesh
{
	protected Mesh m_mesh = new Mesh();
	protected Vector2[] m_uvs = new Vector2[] { new Vector2(0f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f) };
	protected Vector3[] m_vertices = new Vector3[4];

	public Mesh mesh
	{
		get { return m_mesh; }
	}

	public Vector2[] uvs
	{
		get { return m_uvs; }
		set
		{
			m_uvs = value;
			m_mesh.uv = value;
		}
	}

	public Vector3[] vertices
	{
		get { return m_vertices; }
		set
		{
			m_vertices = value;
			m_mesh.vertices = value;
		}
	}
}

public struct SPRITE_FRAME
{
	public Rect uvs;
}

[Serializable]
public class UVAnimation
{
	public SPRITE_FRAME[] frames = new SPRITE_FRAME[0];

	public SPRITE_FRAME GetFrame(int frame)
	{
		return frames[frame];
	}

	public int GetFrameCount()
	{
		return frames.Length;
	}
}

public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Color color = Color.white;
	protected SpriteMesh m_spriteMesh;
	protected bool m_started;

	protected virtual void Awake()
	{
		if (GetComponent<MeshFilter>() == null)
		{
			gameObject.AddComponent<MeshFilter>();
		}
		if (GetComponent<Renderer>() == null)
		{
			gameObject.AddComponent<Renderer>().sharedMaterial = new Material((Shader)null);
		}
		m_spriteMesh = new SpriteMesh();
		GetComponent<MeshFilter>().sharedMesh = m_spriteMesh.mesh;
	}

	public virtual void Start()
	{
		if (m_started)
		{
			return;
		}
		m_started = true;
		Init();
	}

	protected virtual void Init()
	{
		// Always centres the quad on the object from width and height, while EZ GUI's SpriteRoot
		// places it by its anchor setting.
		m_spriteMesh.vertices = new Vector3[] { new Vector3(-width / 2f, height / 2f, 0f), new Vector3(-width / 2f, -height / 2f, 0f), new Vector3(width / 2f, -height / 2f, 0f), new Vector3(width / 2f, height / 2f, 0f) };
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	public void SetUVs(Rect uv)
	{
		m_spriteMesh.uvs = new Vector2[] { new Vector2(uv.xMin, uv.yMax), new Vector2(uv.xMin, uv.yMin), new Vector2(uv.xMax, uv.yMin), new Vector2(uv.xMax, uv.yMax) };
	}
}

public class AutoSpriteBase : SpriteRoot
{
	public UVAnimation[] animations = new UVAnimation[0];

	public virtual void SetState(int index)
	{
		// Shows only the first frame of the state's animation, while EZ GUI plays that animation
		// through.
		if (animations[index].GetFrameCount() > 0)
		{
			SetUVs(animations[index].GetFrame(0).uvs);
		}
	}
}
