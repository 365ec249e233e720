/*
 * One quest row, filling its description, progress bar, glow, abandon lock and prize view from a
 * QuestData, and hidden unless the quest is active. Activation loads the quest image from its URL.
 * OnDialogCancel opens an abandon confirmation with this object as handler, and OnConfirm passes
 * this entry to abandonAction. Moves are instant or a 0.3-second tween.
 */
using System;
using System.Collections;
using UnityEngine;

public class QuestEntry : ControlDialog
{
    private QuestData _data;
    public SpriteLabel description;
    public Sprite sprite;
    public UISlider slider;
    public SpriteLabel sliderText;
    public GameObject glow;
    public QuestPrizeView prizeView;
    public QuestAbandonButton abandonButton;
    public Action<QuestEntry> abandonAction;

    private static readonly float animationDuration = 0.3f;
    private static readonly float maxImgSize = 34f;

    public QuestData data
    {
        get { return _data; }
        set { _data = value; }
    }

    public void InitWithData(QuestData data)
    {
        if (data == null)
        {
            return;
        }

        this.data = data;
        gameObject.SetActive(true);
        description.Text = data.description;
        // Progress as a fraction, e.g. 3 of 10 gives 0.3 on the slider and "3/10" as text.
        slider.Value = (float)data.progressVal / (float)data.progressMax;
        sliderText.Text = string.Format("{0}/{1}", data.progressVal, data.progressMax);
        glow.SetActive(!data.seen && data.active);
        abandonButton.Init(data.exchanged, data.exchangeCooldown);
        prizeView.InitWithPrizeData(data.prize);
        // Runs after the object was activated above, so an inactive quest ends up hidden and an
        // active one starts its image load.
        SetEnabled(data.active);
        Debug.Log("Got quest with Id: " + data.id + " Description: " + data.description + " Progress " + sliderText.Text + " Active: " + data.active + " Abandonded: " + data.abandoned);
    }

    public void MoveToCenter()
    {
        // Screen x-centre at screen y 0; y and z are then taken from this object, so only x moves.
        var center = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0f, 0f));
        center.y = transform.position.y;
        center.z = transform.position.z;
        iTween.MoveTo(gameObject, center, animationDuration);
    }

    public void MoveTo(Vector3 pos, bool animated = false)
    {
        if (animated)
        {
            iTween.MoveTo(gameObject, pos, animationDuration);
        }
        else
        {
            transform.position = pos;
        }
    }

    public void SetEnabled(bool enable)
    {
        gameObject.SetActive(enable);
        if (data != null)
        {
            // Writes the flag back into the QuestData instance, so anyone holding it sees the
            // change.
            data.active = enable;
        }
        if (enable)
        {
            LoadImg();
        }
    }

    private void OnConfirm()
    {
        if (abandonAction != null)
        {
            abandonAction(this);
        }
    }

    private void OnReturn()
    {
    }

    private void OnDialogCancel()
    {
        if (data == null)
        {
            return;
        }

        if (audio != null)
        {
            audio.Play();
        }

        var confirmation = DialogMessageBox.ShowConfirmation(transform.parent.gameObject, Locale.T("quest_abandon_dialog"));
        confirmation.handler = gameObject;
        var pos = confirmation.transform.position;
        // Pushed 7 units along z from where ShowConfirmation placed it.
        confirmation.transform.position = new Vector3(pos.x, pos.y, pos.z + 7f);
    }

    private void LoadImg()
    {
        if (data == null)
        {
            return;
        }

        Debug.Log("Loading quest image... " + data.imgUrl);
        // Loads only for active quests with a non-empty URL; StopAllCoroutines first cancels an
        // earlier load on this entry.
        if (data.imgUrl != string.Empty && data.active)
        {
            StopAllCoroutines();
            StartCoroutine(LoadImageRoutine());
        }
    }

    private IEnumerator LoadImageRoutine()
    {
        yield return StartCoroutine(Utils.UpdateSprite(sprite, data.imgUrl));
        sprite.ForceUpdate(true);
        Utils.ScaleObject(sprite.gameObject, maxImgSize);
    }
}
