/*
 * Picks a head texture from the knight's face, adding "_on" for player faces after
 * WearArmor(false).
 */
using System;

public class HeadMesh : BodyMesh
{
	bool helmOn = true;
		
	public HeadMesh(): base()
	{
	}


	public override void WearArmor(bool wear)
	{
		helmOn = wear;
		UpdateBody(knight);
	}

	protected override string GetTextureName()
	{
		String texture = "faces/" + knight.face.ToString();
		// Faces at or after end_player_face always keep the plain name.
		if (!helmOn && knight.face < KnightHead.FaceType.end_player_face)
			texture += "_on";
		return texture;
	}
}
