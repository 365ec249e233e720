/*
 * Teaches the attack at the start of a fight. It points out the starting corner, then highlights
 * the left knight's lance and animates a hand until the player has swung the lance three times or
 * the hint is closed. Finally it plays the countdown and starts the fight. When the lance step
 * ends, both knights are put into their idle-before-salute state.
 */
using System.Collections;
using UnityEngine;

public class TutorialAttack : TutorialBase
{
    public GameObject shine;
    public GameObject handSmall;
    public GameObject lightArea;
    public SpriteTiledCenter spearFrame;

    public override void Start()
    {
        base.Start();
        StartCoroutine(Wizard(new[]
        {
            new TutorialWizard(TutorialYourCorner),
            new TutorialWizard(TutorialAttackRoutine),
            new TutorialWizard(TutorialPart1Complete)
        }));
    }

    protected IEnumerator TutorialYourCorner()
    {
        shine.active = false;
        ShowMessage("tutorial__you_always_start_in_this_corner", 50, -100);
        // Moves the hint's blocker to z 10000, away from the scene, for this step.
        if (hint != null) hint.blocker.transform.position = new Vector3(0, 0, 10000);
        // Shows a zero-size frame at x -1750. Because skipByClick is false, the step ends after
        // delay seconds or when the hint closes.
        yield return StartCoroutine(ShowFrame(-1750, 0, 0, 0));
    }

    protected IEnumerator TutorialAttackRoutine()
    {
        // A frame is built only when none was assigned. It is parented to the left knight's lance
        // so it follows the lance, and its alpha pulses toward 0.4 without end.
        if (spearFrame == null)
        {
            spearFrame = (SpriteTiledCenter)Instantiate(framePrefab);
            spearFrame.transform.localScale = new Vector3(0.12f, 0.1f, 0.1f);
            spearFrame.transform.position = new Vector3(-5f, 0, 5.5f);
            spearFrame.transform.localEulerAngles = new Vector3(0, 90, 0);
            spearFrame.height = 30;
            spearFrame.gameObject.layer = 0;

            Transform lanceTransform = round.Fighters.GetLeftKnight().mesh.GetTransform(Model.Armor.Type.Lance);
            Utils.SetParent(spearFrame.transform, lanceTransform);
            iTween.FadeTo(spearFrame.gameObject, iTween.Hash("alpha", 0.4f, "time", 0.5f, "looptype", iTween.LoopType.pingPong));
        }

        skipByClick = false;
        HideFrame();
        shine.active = true;
        handSmall.SetActiveRecursively(false);
        hand.SetActiveRecursively(true);
        lightArea.transform.localPosition = new Vector3(-100, lightArea.transform.localPosition.y, lightArea.transform.localPosition.z);
        hand.transform.localPosition = new Vector3(180, -100, 0);
        hand.transform.localScale = defaultHandScale;
        ShowMessage("tutorial__move_hand_to_attack", 0, -100);
        waitingForConfirmation = true;

        // A move counts when the lance angle differs from the last counted angle by more than 10.
        // Starting from 0, an angle of 15 counts and becomes the new reference, while a later 20
        // does not.
        float lastLanceAngle = fighters.GetLeftKnight().lanceAngle;
        bool odd = false;
        int movesCount = 0;
        yield return StartCoroutine(StartTutorPart(() =>
        {
            if (Mathf.Abs(fighters.GetLeftKnight().lanceAngle - lastLanceAngle) > 10)
            {
                movesCount++;
                lastLanceAngle = fighters.GetLeftKnight().lanceAngle;
            }
            // This check runs every animationDelay seconds, and each call flips the hand's tween
            // target between y 100 and y -100. OnHintClose can clear waitingForConfirmation to end
            // the step early.
            if (movesCount < 3 && waitingForConfirmation)
            {
                odd = !odd;
                if (odd)
                {
                    iTween.MoveTo(hand, new Vector3(180, 100, 0), 1);
                }
                else
                {
                    iTween.MoveTo(hand, new Vector3(180, -100, 0), 1);
                }
                return true;
            }

            // Cleanup runs once, on the poll that ends the step. Returning false lets the wizard
            // move on to the countdown.
            if (spearFrame != null)
            {
                Destroy(spearFrame.gameObject);
            }
            iTween.Stop(hand);
            hand.SetActiveRecursively(false);
            shine.active = false;
            lightArea.active = false;

            fighters.GetLeftKnight().stateUpdate = fighters.GetLeftKnight().strategy.StateIdleBeforeSalut;
            fighters.GetRightKnight().stateUpdate = fighters.GetRightKnight().strategy.StateIdleBeforeSalut;
            return false;
        }));
    }
}
