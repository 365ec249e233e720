/*
 * Concrete tutorial steps built on TutorialBase. Each class first runs the base Start, then hands
 * Wizard a fixed sequence of coroutine steps. Steps show a localized message and a frame, and the
 * next step follows when the frame's coroutine ends. The fight steps track the left knight's lance
 * or shield angle while animating a hand, and the other classes point at a target looked up by a
 * tutorial key index.
 */
using System.Collections;
using UnityEngine;

public class TutorialOpenProfile : TutorialBase
{
    public int defaultTutorIndex;
    public int posX;
    public int posY;
    public bool OnProfile = true;

    public override void Start()
    {
        base.Start();
        isStaticPosition = true;
        // A missing or null target only logs a warning; the wizard still starts.
        if(!targetObjects.ContainsKey(tutorKeys[defaultTutorIndex]) || targetObjects[tutorKeys[defaultTutorIndex]] == null)
        {
            Debug.LogWarning("TutorialOpenProfile: cant find target for tutorial: " + tutorKeys[defaultTutorIndex]);
        }
        StartCoroutine(Wizard(TutorialBegin, TutorialComplete));
    }

    protected virtual IEnumerator TutorialBegin()
    {
        // The first callback opens the profile screen or PvP screen depending on OnProfile. The
        // second returns true only while the key's target exists and has not been used; a missing
        // or null target gives false.
        yield return StartCoroutine(ShowTutorialIndexedWithPostAction(defaultTutorIndex, posX, posY, ()=> {
            if(OnProfile)
            {
                CD.OnProfile();
            }
            else
            {
                CD.OnPvp();
            }
        }, ()=>{
            if(targetObjects.ContainsKey(tutorKeys[defaultTutorIndex]) && targetObjects[tutorKeys[defaultTutorIndex]] != null)
            {
                return !targetObjects[tutorKeys[defaultTutorIndex]].IsUsed();
            }
            return false;
        }));
    }
}

public class TutorialPart1 : TutorialBase
{
    public override void Start()
    {
        base.Start();
        StartCoroutine(Wizard(TutorialYourCorner, TutorialAttack, TutorialDefence, TutorialPart1Complete));
    }
    protected IEnumerator TutorialYourCorner()
    {
        Debug.Log("TutorialYourCorner");
        // The message is placed at -137, 66, and the step lasts as long as the frame coroutine.
        ShowMessage("tutorial__you_always_start_in_this_corner", -137, 66);
        yield return StartCoroutine(ShowFrame(new Rect(20, 80, -700, -350)));
    }
    protected IEnumerator TutorialAttack()
    {
        HideFrame();
        hand.SetActiveRecursively(true);
        hand.transform.localPosition = new Vector3(180f, -100f, 0f);
        hand.transform.localScale = defaultHandScale;
        ShowMessage("tutorial__move_hand_to_attack", 43, 65);
        waitingForConfirmation = true;
        // This baseline angle is updated on each change, and each change counts as one move.
        float lastLanceAngle = fighters.GetLeftKnight().lanceAngle;
        bool odd = false;
        int movesCount = 0;
        // On each call, a changed lance angle raises the move count. While fewer than two moves
        // are seen and confirmation is still awaited, the hand alternates between y 100 and -100
        // and the callback returns true. Otherwise it stops the hand, clears the message, hides
        // the hand and returns false.
        yield return StartCoroutine(ShowFrame(780, 60, -800, -150f, delegate
            {
                if (fighters.GetLeftKnight().lanceAngle != lastLanceAngle)
                {
                    movesCount++;
                    lastLanceAngle = fighters.GetLeftKnight().lanceAngle;
                }
                if (movesCount < 2 && waitingForConfirmation)
                {
                    odd = !odd;
                    if (odd)
                    {
                        iTween.MoveTo(hand, new Vector3(180f, 100f, 0f), 1f);
                    }
                    else
                    {
                        iTween.MoveTo(hand, new Vector3(180f, -100f, 0f), 1f);
                    }
                    return true;
                }
                iTween.Stop(hand);
                ShowMessage(string.Empty);
                hand.SetActiveRecursively(false);
                return false;
            }));
    }
    protected IEnumerator TutorialDefence()
    {
        HideFrame();
        hand.SetActiveRecursively(true);
        hand.transform.localPosition = new Vector3(-180f, -100f, 0f);
        // The negative x scale mirrors the hand for the left side of the screen.
        hand.transform.localScale = new Vector3(-defaultHandScale.x, defaultHandScale.y, defaultHandScale.z);
        ShowMessage("tutorial__move_hand_to_defence", -43, 65);
        waitingForConfirmation = true;
        float lastShieldAngle = fighters.GetLeftKnight().shieldAngle;
        bool odd = false;
        int movesCount = 0;
        // Works the same as the attack step, but tracks the shield angle and moves the hand at x
        // -180.
        yield return StartCoroutine(ShowFrame(20, 60, -800, -150f, delegate
            {
                if (fighters.GetLeftKnight().shieldAngle != lastShieldAngle)
                {
                    movesCount++;
                    lastShieldAngle = fighters.GetLeftKnight().shieldAngle;
                }
                if (movesCount < 2 && waitingForConfirmation)
                {
                    odd = !odd;
                    if (odd)
                    {
                        iTween.MoveTo(hand, new Vector3(-180f, 100f, 0f), 1f);
                    }
                    else
                    {
                        iTween.MoveTo(hand, new Vector3(-180f, -100f, 0f), 1f);
                    }
                    return true;
                }
                iTween.Stop(hand);
                ShowMessage(string.Empty);
                hand.SetActiveRecursively(false);
                return false;
            }));
    }
    protected override IEnumerator TutorialPart1Complete()
    {
        Debug.Log("TutorialPart1Complete");
        HideFrame();
        hand.SetActiveRecursively(false);
        ShowMessage(string.Empty);
        // Starts the fight only after the frame, hand and message are cleared, then marks the
        // tutorial inactive.
        this.round.OnStartFight();
        this.active = false;
        yield return 0;
    }
}

public class TutorialPart2 : TutorialBase
{
    public override void Start()
    {
        base.Start();
        StartCoroutine(Wizard(TutorialYourHits, TutorialYourArmor, TutorialPart2Complete));
    }
    protected IEnumerator TutorialYourHits()
    {
        Debug.Log("TutorialYourHits");
        ShowMessage("tutorial__your_hits", -162, 78);
        yield return StartCoroutine(ShowFrame(new Rect(70, 530, -780, -580)));
    }
    protected IEnumerator TutorialYourArmor()
    {
        // Shows the armor message at -91, 96 and a frame over a different rectangle from the hits
        // step.
        Debug.Log("TutorialYourHits");
        ShowMessage("tutorial__your_armor", -91, 96);
        yield return StartCoroutine(ShowFrame(new Rect(5, 530, -860, -530)));
    }
    protected IEnumerator TutorialPart2Complete()
    {
        Debug.Log("TutorialComplete");
        HideFrame();
        hand.SetActiveRecursively(false);
        ShowMessage(string.Empty);
        // Completion reaches notificationObject through SendMessage rather than starting the
        // fight.
        notificationObject.SendMessage("OnTutorialComplete");
        yield return 0;
    }
}

public class TutorialSimple : TutorialBase
{
    public int defaultTutorIndex;
    public int posX;
    public int posY;
    public bool showFrame = true;

    public override void Start()
    {
        base.Start();
        StartCoroutine(Wizard(TutorialBegin, TutorialComplete));
    }

    protected IEnumerator TutorialBegin()
    {
        // With showFrame, the message is placed at posX, posY and the frame is shown for the key
        // at defaultTutorIndex. Otherwise the indexed helper is used with no callback.
        if(showFrame)
        {
            ShowMessage(posX, posY, tutorKeys[defaultTutorIndex]);
            yield return StartCoroutine(ShowFrame(tutorKeys[defaultTutorIndex], null));
        }
        else
        {
            yield return StartCoroutine(ShowTutorialIndexed(defaultTutorIndex, posX, posY, null));
        }
    }

}
