/*
 * Shows a button with a head preview for one face and hair type, and a check icon that shows
 * whether it is the selected one.
 */
using UnityEngine;

public class SelectFaceButton : ControlButtonDialogEvent
{
    public GameObject iconChecked;
    public KnightHead.FaceType face;
    public KnightHead.HairType hair;
    public KnightHead head;

    private KnightHead view;

    public void Init(KnightHead.FaceType face, KnightHead.HairType hair)
    {
        // The head preview is created once and reused when Init is called again.
        if (view == null)
        {
            view = Instantiate(head) as KnightHead;
            Utils.SetParent(view.transform, transform);
        }
        this.face = face;
        this.hair = hair;
        view.PutHelm(false);
        view.SetFace(face);
        // The preview is 90 percent of the head prefab's scale, however often Init is called.
        view.transform.localScale = head.transform.localScale * 0.9f;
        // The preview is moved to the "EZGui" layer so the GUI camera draws it.
        Utils.ChangeLayersRecursively(view.transform, "EZGui");
    }

    public void Check(bool check)
    {
        iconChecked.SetActiveRecursively(check);
    }
}
