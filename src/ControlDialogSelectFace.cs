/*
 * Lets the player pick a knight face. Init makes one button for each face type in the enum before
 * end_player_face, and shows the player's knight without its helm or lance. Picking a button
 * changes the knight's face and hair and moves the check mark. Closing marks the first face change
 * done and sends the face and hair to the server. The dialog closes only once the server answers
 * with success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ControlDialogSelectFace : ControlDialog
{
    public SelectFaceButton buttonPrefab;
	public KnightView knightView;
	public Layout layout;
	public SpriteLabel infoText;
	public SpriteLabel titleText;
	
	public AudioClip selectAudioMan;
    public AudioClip selectAudioMan1;
	public AudioClip selectAudioGirl;
    public AudioClip selectAudioGirl1;
	public AudioClip confirmAudioMan;
	public AudioClip confirmAudioGirl;
	
	List<SelectFaceButton> faces = new List<SelectFaceButton>();
	Model.Knight knight;
	
	public void Init()
	{
		infoText.tintColor = new Color(0.55f, 0.2f, 0.09f, 1f);
		titleText.tintColor = new Color(1f, 0.9f, 0.6f, 1f);
		Model.PlayerProfile player = CD.player;
		 // Before the first face change the info text is shown; after it, the info text is hidden
		 // and the title is shown.
		 if (!CD.player.personalSettings.IsCompleteFirstChangeFace())
		{
			infoText.gameObject.active = true;
		}
        else {
			infoText.gameObject.active = false;
			titleText.gameObject.active = true;
        }
		
		faces.Clear();
		
		Array faceTypes = Enum.GetValues(typeof(KnightHead.FaceType));
		Array hairTypes = Enum.GetValues(typeof(KnightHead.HairType));
		// Depends on enum order: only values before end_player_face get a button, and every button
		// uses the plain hair type.
		foreach (KnightHead.FaceType face in faceTypes)
		{
			if (face == KnightHead.FaceType.end_player_face)
			{
				break;
			}
			SelectFaceButton button = MonoBeahaviourExtension.Instantiate<SelectFaceButton>(buttonPrefab);
			faces.Add(button);
			button.Init(face, KnightHead.HairType.hair);
			Utils.SetParent(button.transform, layout.transform);
		}
		layout.Refresh();
		
		knight = player.GetKnight();
		knightView.Create(knight);
		knightView.PutHelm(false);
        knightView.RemoveArmor(Model.Armor.Type.Helm);
        knightView.RemoveArmor(Model.Armor.Type.Lance);
	    Utils.ChangeLayersRecursively(knightView.transform, "Gui");
	    Refresh();
    }

    private void Refresh()
    {
        foreach (SelectFaceButton button in faces)
        {
            // A button is checked only when both its face and its hair match the knight's.
            button.Check(button.face == knight.face && button.hair == knight.hair);
        }
    }

    private void OnSelectFace(object sender)
    {
	    KnightHead.FaceType face = (sender as SelectFaceButton).face;
		// The select sound plays only when the face actually changes, picking one of two clips
		// 50/50 for the knight's gender.
		if (knight.face != face)
		{
			AudioSourceWithFilts.PlayClipAtPointWithFilts(KnightHead.isMale(face) ? (UnityEngine.Random.value < 0.5 ? selectAudioMan : selectAudioMan1) : (UnityEngine.Random.value < 0.5 ? selectAudioGirl : selectAudioGirl1), transform.position, 1);
		}
        knight.face = face;
        knight.hair = (sender as SelectFaceButton).hair;
        knightView.SetHead(face);
        Refresh();
    }

    private void OnCloseFaceSelector()
    {				
		// The first change is marked complete before the request is sent, so it stays marked even
		// if the request fails.
		CD.player.personalSettings.SetCompleteFirstChangeFace();
		AudioSourceWithFilts.PlayClipAtPointWithFilts(KnightHead.isMale(knight.face) ? confirmAudioMan : confirmAudioGirl, transform.position, 1);		
        ServerQuery.SuccessAction<Model.PlayerProfile> successHandler = ((response, async) =>
        {
            OnDialogOk(this);
        });

        string url = ServerGameSettings.getFaceUpdateUrl((int)knight.face, (int)knight.hair);
        StartCoroutine(CD.serverQuery.GetResponse<Model.PlayerProfile>(url, successHandler));
    }
}
