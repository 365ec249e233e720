/*
 * Builds a mesh with fixed-size border strips around a center of tileColumns by tileRows tiles,
 * each cell being its own quad with four vertices. Init takes the button's width and height as the
 * target size, then GenerateMesh reads the sprite frame's pixel size from its UVs and sizes the
 * arrays. GenerateSquares fills those arrays, and the result goes to both the MeshFilter and
 * m_spriteMesh. isHighRes halves the border sizes on screen.
 */
using UnityEngine;

public class UIButtonCustomTiledCenter : UIButtonCustom
{
	public int tileColumns = 1;
	public int tileRows = 1;
	public float leftBorder;
	public float rightBorder;
	public float topBorder;
	public float bottomBorder;
	public bool isHighRes;
	private float textureWidth;
	private float textureHeight;
	private float originalWidth;
	private float originalHeight;
	protected float tileHeight;
	protected float tileWidth;
	protected int verticesX;
	protected int verticesY;
	protected Texture texture;
	protected Vector3[] vertices;
	protected Vector2[] UVs;
	protected int[] triIndices;
	protected Mesh mesh;
	
	public override void Start ()
	{
		base.Start();
	}
	
	protected override void Init ()
	{
		base.Init();
		textureWidth = width;
		textureHeight = height;
		GenerateMesh();
	}
	
	public virtual void GenerateMesh ()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		
		mesh = new Mesh();
		meshFilter.sharedMesh = mesh;
		// Without a _MainTex the new mesh stays empty and the arrays keep their old contents.
		texture = renderer.sharedMaterial.GetTexture("_MainTex");
		if (texture == null)
		{
			return;
		}
		// The frame's pixel size is its UV span times the texture size. Example: uvs[0].y 0.5,
		// uvs[1].y 0.25 and a texture height of 256 give 64 px.
		originalHeight = (m_spriteMesh.uvs[0].y - m_spriteMesh.uvs[1].y) * (float)texture.height;
		originalWidth = (m_spriteMesh.uvs[3].x - m_spriteMesh.uvs[0].x) * (float)texture.width;
		tileHeight = originalHeight - topBorder - bottomBorder;
		tileWidth = originalWidth - leftBorder - rightBorder;
		// (4+2c)(4+2r) equals 4(c+2)(r+2), exactly four vertices for each of the (c+2)(r+2) quads;
		// with c=r=1 that is 36 vertices.
		verticesX = 4 + (tileColumns * 2);
		verticesY = 4 + (tileRows * 2);
		vertices = new Vector3[verticesX * verticesY];
		UVs = new Vector2[verticesX * verticesY];
		// This equals 6(c+2)(r+2), six indices per quad; with c=r=1 that is 54.
		triIndices = new int[24 + ((tileRows * tileColumns) + (2 * tileRows) + (2 * tileColumns)) * 6];
		GenerateSquares();
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = UVs;
		mesh.triangles = triIndices;
		mesh.RecalculateBounds();
		m_spriteMesh.mesh.Clear();
		m_spriteMesh.vertices = vertices;
		m_spriteMesh.uvs = UVs;
	}
	
	protected virtual void GenerateSquares ()
	{
		int vertIndex = 0;
		int triIndex = 0;
		float currX = 0f;
		float currY = 0f;
		float newX = 0f;
		float newY = 0f;
		// This is the negative half of the total size, so the mesh is centered on the origin.
		// Example: borders of 10, textureWidth 100 and one column give 10+10+80, so halfWidth is
		// -50.
		float halfWidth = -(GetTileWidthScaled(0) + GetTileWidthScaled(tileColumns + 1) + GetTileWidthScaled(1) * tileColumns) / 2f;
		float halfHeight = -(GetTileHeightScaled(0) + GetTileHeightScaled(tileRows + 1) + GetTileHeightScaled(1) * tileRows) / 2f;
		
		// Quads are laid out column by column from the bottom-left; index 0 and the last index are
		// the borders.
		for (int i = 0; i < 2 + tileColumns; i++)
		{
			newX = currX + GetTileWidthScaled(i);
			float u0 = GetU0(i);
			float u1 = u0 + GetTileWidth(i);
			currY = 0f;
			for (int j = 0; j < 2 + tileRows; j++)
			{
				newY = currY + GetTileHeightScaled(j);
				float v0 = GetV0(j);
				float v1 = v0 + GetTileHeight(j);
				// Vertex order is bottom-left, top-left, bottom-right, top-right, and the
				// triangles are (0,1,2) and (2,3,1).
				vertices[vertIndex] = new Vector3(halfWidth + currX, halfHeight + currY, 0);
				vertices[vertIndex + 1] = new Vector3(halfWidth + currX, halfHeight + newY, 0f);
				vertices[vertIndex + 2] = new Vector3(halfWidth + newX, halfHeight + currY, 0f);
				vertices[vertIndex + 3] = new Vector3(halfWidth + newX, halfHeight + newY, 0f);
				UVs[vertIndex] = PixelSpaceToUVSpace(u0, v0);
				UVs[vertIndex + 1] = PixelSpaceToUVSpace(u0, v1);
				UVs[vertIndex + 2] = PixelSpaceToUVSpace(u1, v0);
				UVs[vertIndex + 3] = PixelSpaceToUVSpace(u1, v1);
				triIndices[triIndex] = vertIndex;
				triIndices[triIndex + 1] = vertIndex + 1;
				triIndices[triIndex + 2] = vertIndex + 2;
				triIndices[triIndex + 3] = vertIndex + 2;
				triIndices[triIndex + 4] = vertIndex + 3;
				triIndices[triIndex + 5] = vertIndex + 1;
				vertIndex += 4;
				triIndex += 6;
				currY = newY;
			}
			
			currX = newX;
		}
	}
	
	/// <summary>
	/// Size in source pixels, taken from the sprite frame, used for UVs.
	/// </summary>
	protected float GetTileWidth (int x)
	{
		if (x == 0)
		{
			return leftBorder;
		}
		if (x == this.tileColumns + 1)
		{
			return rightBorder;
		}
		return this.tileWidth;
	}
	
	protected float GetTileHeight (int y)
	{
		if (y == 0)
		{
			return bottomBorder;
		}
		if (y == this.tileRows + 1)
		{
			return topBorder;
		}
		return this.tileHeight;
	}
	
	/// <summary>
	/// Size on screen, taken from width. With isHighRes, (2w - borders) / 2 = w - borders/2 and the
	/// borders halve. Example: w 100 and borders 10 give a center of 90 and borders of 5, a total
	/// of 100.
	/// </summary>
	protected float GetTileWidthScaled (int i)
	{
		float result = 0f;
		if (i == 0)
		{
			result = leftBorder;
		}
		else if (i == tileColumns + 1)
		{
			result = rightBorder;
		}
		else
		{
			result = ((isHighRes ? textureWidth * 2 : textureWidth) - rightBorder - leftBorder);
		}
		return (isHighRes ? result * 0.5f : result);
	}
	
	protected float GetTileHeightScaled (int j)
	{
		float result = 0f;
		if (j == 0)
		{
			result = bottomBorder;
		}
		else if (j == tileRows + 1)
		{
			result = topBorder;
		}
		else
		{
			result = ((isHighRes ? textureHeight * 2 : textureHeight) - topBorder - bottomBorder);
		}
		return (isHighRes ? result * 0.5f : result);
	}
	
	/// <summary>
	/// Center rows all start at bottomBorder, so every center tile samples the same source region.
	/// </summary>
	protected float GetV0 (float y)
	{
		if (y == 0f)
		{
			return 0f;
		}
		if (y == (float)(tileRows + 1))
		{
			return originalHeight - topBorder;
		}
		return bottomBorder;
	}
	
	protected float GetU0 (float x)
	{
		if (x == 0f)
		{
			return 0f;
		}
		if (x == (float)(tileColumns + 1))
		{
			return originalWidth - rightBorder;
		}
		return leftBorder;
	}
	
	public Vector2 PixelSpaceToUVSpace (Vector2 xy)
	{
		// Pixel offsets are taken from the sprite's bottom-left corner (uvs[1]). originalWidth and
		// originalHeight must be nonzero.
		return new Vector2(m_spriteMesh.uvs[0].x + (xy.x / originalWidth * (m_spriteMesh.uvs[3].x - m_spriteMesh.uvs[1].x)), m_spriteMesh.uvs[1].y + (xy.y / originalHeight * (m_spriteMesh.uvs[0].y - m_spriteMesh.uvs[1].y)));
	}
	
	public Vector2 PixelSpaceToUVSpace (float x, float y)
	{
		return PixelSpaceToUVSpace(new Vector2(x, y));
	}
}
