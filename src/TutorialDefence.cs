/*
 * Runs a two-step defence tutorial through the inherited Wizard. The first step frames the left
 * knight's shield and swings a mirrored hand up and down until the shield angle has changed three
 * times or waitingForConfirmation is cleared. The second step starts the fight and ends the
 * tutorial. The predicate given to StartTutorPart keeps the move count, last angle and hand
 * direction between its calls.
 */
using System.Collections;
using UnityEngine;

public class TutorialDefence : TutorialBase
{
    public GameObject shine;
    public GameObject lightArea;
    private SpriteTiledCenter shieldFrame;

    public override void Start()
    {
        // base.Start must run first so that fighters, round, defaultHandScale and framePrefab are
        // set up before the routine uses them.
        base.Start();
        StartCoroutine(Wizard(new[]
        {
            new TutorialWizard(TutorialDefenceRoutine),
            new TutorialWizard(TutorialPart1Complete)
        }));
    }

    protected IEnumerator TutorialDefenceRoutine()
    {
        // Built once and hung on the left knight's shield, pulsing in alpha like the lance frame.
        if (shieldFrame == null)
        {
            shieldFrame = (SpriteTiledCenter)Instantiate(framePrefab);
            shieldFrame.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            shieldFrame.transform.position = new Vector3(0, 0, 0.1f);
            shieldFrame.transform.Rotate(new Vector3(0, 270, 0));
            shieldFrame.height = 60;
            shieldFrame.width = 50;
            shieldFrame.gameObject.layer = 0;

            Transform shieldTransform = round.Fighters.GetLeftKnight().mesh.GetTransform(Model.Armor.Type.Shield);
            Utils.SetParent(shieldFrame.transform, shieldTransform);
            iTween.FadeTo(shieldFrame.gameObject, iTween.Hash("alpha", 0.4f, "time", 0.5f, "looptype", iTween.LoopType.pingPong));
        }

        // Hides only the base's screen frame and tiled frame; the shield frame built above stays
        // visible.
        HideFrame();
        hand.SetActiveRecursively(true);
        hand.transform.localPosition = new Vector3(-180, -100, 0);
        // The negative x scale mirrors the hand for the left side.
        hand.transform.localScale = new Vector3(-defaultHandScale.x, defaultHandScale.y, defaultHandScale.z);

        ShowMessage("tutorial__move_hand_to_defence", 0, -100);
        // startTime is not reset and IsWaitingForConfirmation is not called, so the delay timeout
        // never ends this step. It ends on three moves, or when OnHintClose clears this flag.
        waitingForConfirmation = true;

        float lastShieldAngle = fighters.GetLeftKnight().shieldAngle;
        bool odd = false;
        int movesCount = 0;
        // With animationDelay 0.1, each tick starts a new one-second MoveTo toward the other end
        // (y 100, then -100), so the hand reverses before reaching either end.
        yield return StartCoroutine(StartTutorPart(() =>
        {
            // Any change in the shield angle counts as a move, unlike the 10-degree threshold for
            // the lance.
            if (fighters.GetLeftKnight().shieldAngle != lastShieldAngle)
            {
                movesCount++;
                lastShieldAngle = fighters.GetLeftKnight().shieldAngle;
            }
            if (movesCount < 3 && waitingForConfirmation)
            {
                odd = !odd;
                if (odd)
                {
                    iTween.MoveTo(hand, new Vector3(-180, 100, 0), 1);
                }
                else
                {
                    iTween.MoveTo(hand, new Vector3(-180, -100, 0), 1);
                }
                return true;
            }

            if (shieldFrame != null)
            {
                Destroy(shieldFrame.gameObject);
            }
            iTween.Stop(hand);
            hand.SetActiveRecursively(false);
            lightArea.active = false;
            shine.active = false;
            return false;
        }));
    }

    /// <summary>
    /// Starts the fight at once, with no countdown, then ends the tutorial.
    /// </summary>
    protected override IEnumerator TutorialPart1Complete()
    {
        HideFrame();
        hand.SetActiveRecursively(false);
        // ShowMessage with an empty string saves every key as shown and destroys this object.
        round.OnStartFightAfterTutorial();
        ShowMessage(string.Empty);
        yield return 0;
    }
}
