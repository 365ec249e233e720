using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stops the touches everywhere but in a hole of HoleSize around its object: four blocks, like
/// those a tutorial target puts around itself, take the touches beside the hole.
/// </summary>
public class SelectedBlocker : MonoBehaviour
{
	private const float blockSideSize = 1000f;
	private List<GameObject> blocks = new List<GameObject>();

	public Vector2 HoleSize
	{
		set
		{
			foreach (GameObject block in blocks)
			{
				Destroy(block);
			}
			blocks.Clear();
			AddBlock(new Vector3(0, (blockSideSize + value.y) / 2f, 0));
			AddBlock(new Vector3(0, -(blockSideSize + value.y) / 2f, 0));
			AddBlock(new Vector3(-(blockSideSize + value.x) / 2f, 0, 0));
			AddBlock(new Vector3((blockSideSize + value.x) / 2f, 0, 0));
		}
	}

	private void AddBlock(Vector3 center)
	{
		GameObject block = new GameObject("block");
		Utils.SetParent(block.transform, transform);
		BoxCollider box = block.AddComponent<BoxCollider>();
		box.size = new Vector3(blockSideSize, blockSideSize, 1f);
		box.center = center;
		block.AddComponent<Control>();
		block.layer = LayerMask.NameToLayer("EZGui");
		blocks.Add(block);
	}
}
