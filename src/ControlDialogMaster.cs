/*
 * Provides the shared machinery for scripted tutorial battles against the masters, built on the
 * battle dialog. A master's speech runs as the MasterSpeaks coroutine. It polls the overridable
 * Continue every half second, and once Continue returns true it closes the hint, removes every
 * pointer and runs a follow-up action, so subclasses nest calls to build step-by-step sequences.
 * Pointers are arrows, a blinking frame, a light area and an input blocker, and they are kept in
 * fields so HidePointers can destroy them between steps and when the dialog is destroyed. Defeat
 * flags are read from the player's preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlDialogMaster : ControlDialogBattle
{
	/// <summary>
	/// Refreshed from the player's personal settings in Start and in each defeat-flag getter; the
	/// shield and spear subclasses write their defeat flags through it.
	/// </summary>
	protected Preferences prefs;
	public GameObject targetArrowPrefab;
	public TopBar topBarPrefab;
	public LightAreaSprite lightAreaPrefab;
	public SpriteTiledCenter framePrefab;
	public SelectedBlocker blockerPrefab;
    protected TopBar topbar;
    protected ControlDialogHint hint;
    protected SpriteTiledCenter blinkFrame;
    protected SelectedBlocker blocker;
    protected LightAreaSprite lightArea;
    protected List<GameObject> targetArrows = new List<GameObject>();
    /// <summary>
    /// Set to Start when a round's opening speech begins and to End when the round finishes;
    /// Continue overrides branch on it to tell the two speeches of one round apart.
    /// </summary>
    protected RoundState roundState;
    
    protected enum RoundState
    {
        Start,
        End,
    }


    /// <summary>
    /// True only when GetInt returns exactly 1; the spear subclass writes that value after its
    /// second round.
    /// </summary>
    public bool MasterOfSpearDefeated
    {
        get 
        { 
            prefs = CD.player.personalSettings.GetPrefs();  
            return prefs.GetInt("IsMasterOfSpearDefeated") == 1;
        }
    }

    public bool MasterOfShieldDefeated 
    {
        get 
        {
            prefs = CD.player.personalSettings.GetPrefs();          
            return prefs.GetInt("IsMasterOfShieldDefeated") == 1;
        }
    }

    public bool MasterOfMagicDefeated
    {
        get
        {
            prefs = CD.player.personalSettings.GetPrefs();  
            return prefs.GetInt("IsMasterOfMagicDefeated") == 1;
        }
    }

    void Start()
    { 
        prefs = CD.player.personalSettings.GetPrefs();
    }

    /// <summary>
    /// Each call overwrites the hint field, so Continue and OnHintClose only ever see the latest
    /// hint. Continue is checked before the first wait, so a step whose condition already holds
    /// ends without waiting. The pointers cleared here are the ones the previous follow-up created,
    /// which is why subclasses draw the next frame and arrow just before starting the next speech.
    /// </summary>
    protected IEnumerator MasterSpeaks(string speechLocaleKey, bool skipByTap, Action postAction, float fontSize = 15)
    {
        hint = ControlDialogHint.ShowMessageFromMaster(gameObject, speechLocaleKey, fontSize, skipByTap);

        // Polling every 0.5 seconds means a player action is noticed up to half a second later.
        while (!Continue())
        {
          yield return new WaitForSeconds(0.5f);
        }

        // The hint may already compare equal to null by now, so it is closed only when still
        // present.
        if (hint != null)
        {
            hint.CloseDialog();
        }

        HidePointers();
        postAction();
    }

    /// <summary>
    /// The base version never waits; subclasses return true once the player has done what the
    /// current step asks.
    /// </summary>
    public virtual  bool Continue()
    {
        return true;
    }

    /// <summary>
    /// The arrow is created at the origin, then turned about the z axis by rotation degrees and
    /// moved to place; adding it to targetArrows is what lets HidePointers remove it later.
    /// </summary>
    protected void ShowArrow(Vector3 place, float rotation, Vector2 holeSize)
    {
        var arrow = (GameObject)Instantiate(targetArrowPrefab, Vector3.zero, Quaternion.identity);
        arrow.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotation));
        arrow.gameObject.transform.localPosition = place;
        targetArrows.Add(arrow.gameObject);
    }
    /// <summary>
    /// Builds three objects of the same size at one position: a blinking frame, a light area and a
    /// blocker whose hole matches the size. Sizes pass through Convert.ToInt32, which rounds to the
    /// nearest whole number with ties to even, so 216.5 becomes 216.
    /// </summary>
    protected void ShowFrame(Vector2 size, Vector3 position)
    { 
        blinkFrame = Instantiate(framePrefab) as SpriteTiledCenter;
        blinkFrame.width = Convert.ToInt32(size.x);
        blinkFrame.height = Convert.ToInt32(size.y);
        blinkFrame.transform.position = position;
        // Fades the frame's alpha to 0.001 over 1.5 seconds and back in an endless ping-pong,
        // which makes it blink until HidePointers destroys it.
        iTween.FadeTo(blinkFrame.gameObject, iTween.Hash("alpha", 0.001f, "time", 1.5f, "easeType", iTween.EaseType.linear, "loopType", "pingPong"));
            
        lightArea = Instantiate(lightAreaPrefab) as LightAreaSprite;
        lightArea.width = Convert.ToInt32(size.x);
        lightArea.height = Convert.ToInt32(size.y);
        // Offset 3 units along z from the frame so the two do not share one depth.
        lightArea.transform.position = position + new Vector3(0, 0, 3);
        // Unlike ShowBlocker, the field is simply reassigned here; in the subclasses this always
        // runs in a MasterSpeaks follow-up, right after HidePointers has destroyed the previous
        // blocker.
        blocker = Instantiate(blockerPrefab) as SelectedBlocker;
        blocker.transform.position = position;
        blocker.HoleSize = size;
    }
    
    /// <summary>
    /// Destroying the previous blocker first keeps one blocker referenced. ShowTopBar and
    /// ShowProfileArrow call this in turn, so the zero-hole blocker is replaced by one with a 60 by
    /// 60 hole.
    /// </summary>
    protected void ShowBlocker(Vector3 position, Vector2 size)
    {
        if (blocker != null)
        {
            Destroy(blocker.gameObject);
        }
        blocker = Instantiate(blockerPrefab) as SelectedBlocker;
        blocker.transform.position = position;
        blocker.HoleSize = size;
    }

    /// <summary>
    /// Arrows are destroyed and the list is cleared, so it keeps no references to destroyed
    /// objects between steps.
    /// </summary>
    protected void HidePointers()
    {
        foreach (GameObject arrow in targetArrows)
        {
            Destroy(arrow.gameObject);
        }
        targetArrows.Clear();
        // These fields are not reset to null; on later calls the checks rely on Unity's overloaded
        // comparison, which treats a destroyed object as null.
        if (blinkFrame != null)
        {
            Destroy(blinkFrame.gameObject);
        }
        if (lightArea != null)
        {
            Destroy(lightArea.gameObject);
        }
        if (blocker != null)
        {
            Destroy(blocker.gameObject);
        }
    }

    /// <summary>
    /// Requires hint to be set; it closes the most recent hint opened by MasterSpeaks.
    /// </summary>
    protected void OnHintClose()
    {
        hint.CloseDialog();
    }

    /// <summary>
    /// The new bar starts at y 300 and slides to y 0 while the round dialog's own top bar slides up
    /// to y 300, so the two swap places.
    /// </summary>
    protected void ShowTopBar(bool showArrow)
    { 
        topbar = (TopBar)Instantiate(topBarPrefab, new Vector3(0,300,0), Quaternion.identity);
        topbar.questsButton.gameObject.SetActive(false);
        topbar.transform.parent = this.transform;
        topbar.handler = gameObject;

        iTween.MoveTo(topbar.gameObject, iTween.Hash("y", 0, "speed", 300));
        // A blocker with a zero-size hole is placed at z -40; ShowProfileArrow replaces it when
        // showArrow is true.
        ShowBlocker(new Vector3(0, 0, -40), new Vector2(0, 0));
        
        if (showArrow)
        {
            // iTween calls ShowProfileArrow on this object by name when the move ends, which is
            // how that private method is reached, so the arrow only appears after the old bar has
            // moved away.
            iTween.MoveTo(roundDialog.topBar.gameObject, iTween.Hash("y", 300, "speed", 500, "onComplete", "ShowProfileArrow", "onCompleteTarget", gameObject));
        }
        else
        {
            iTween.MoveTo(roundDialog.topBar.gameObject, iTween.Hash("y", 300, "speed", 500));
        }
    }

    /// <summary>
    /// Reached only through the iTween callback in ShowTopBar. The arrow is rotated 180 degrees at
    /// the profile button's local position, and a 60 by 60 blocker hole is centred on the same
    /// point.
    /// </summary>
    void ShowProfileArrow()
    {
        float postionX = topbar.profileButton.transform.localPosition.x;
        float postionY = topbar.profileButton.transform.localPosition.y;
        ShowArrow(new Vector3(postionX, postionY, -40), 180, new Vector2(50, 50));
        ShowBlocker(new Vector3(postionX, postionY, -40), new Vector2(60, 60));
    }

    protected void HideTopBar()
    {
        // Only the tutorial bar slides back up; the round dialog's own bar stays where ShowTopBar
        // moved it.
        iTween.MoveTo(topbar.gameObject, iTween.Hash("y", 300,  "speed", 300));
    }

    /// <summary>
    /// Returns the same knight instance it was given, after replacing its abilities with a fresh
    /// set built from the player's career.
    /// </summary>
    protected Model.Knight ResetAbilities(Model.Knight knight)
    {
        // сбрасываем способности, не хотим отговорку "не успел освоить способность"
        var abilities = new Model.Abilities(CD.player.career);
        knight.SetAbilities(abilities);   

        return knight; 
    }

    /// <summary>
    /// Removes any arrows and highlight objects still on screen if the dialog is destroyed
    /// mid-tutorial.
    /// </summary>
    void OnDestroy()
    {
        HidePointers();
    }
}
