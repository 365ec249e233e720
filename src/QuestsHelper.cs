/*
 * Keeps the quest-button state shared by every subscribed DialogQuestsCaller. UpdateQuestsState
 * derives the state from player level, quest count and the animation flag. Setting questsState
 * stores the state and pushes it to each non-null button, and newly subscribed buttons receive the
 * current state at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestsHelper
{
    private DialogQuestsCaller.State _questsState;
    private int minShowLevel = 3;

    /// <summary>
    /// Only the first subscribed button plays; with none, nothing happens.
    /// </summary>
    public void PlaySound()
    {
        if (questButtons.Count > 0)
        {
            var button = questButtons[0];
            if (button != null)
            {
                button.PlaySound();
            }
        }
    }


    private readonly string questsPrefsKey = "HasNewQuests";
    private List<DialogQuestsCaller> questButtons = new List<DialogQuestsCaller>();

    private int _questsCount = 2;
    private bool _animated = true;

    public void SubscribeQuestButton(DialogQuestsCaller button)
    {
       questButtons.Add(button);
	   button.SetState(_questsState);
    }

    public void UnSubscribeQuestButton(DialogQuestsCaller button)
    {
        questButtons.Remove(button);
    }

    public int questsCount
    {
        get { return _questsCount; }
        set 
        {
            _questsCount = value;
        }
    }


    public bool questsAnimation
    {
        get { return _animated; }
        set
        {
            _animated = value;
        }
    }


    public void UpdateQuestsState()
    {
        var playerEnough = CD.player.experience.level >= minShowLevel;
        var hasQuests = questsCount > 0;

        DialogQuestsCaller.State newState;
        
        // The level gate comes first: below level 3 the buttons are disabled whatever the count.
        // E.g. level 5 with 0 quests gives NoQuests, and with 2 quests and animation on gives
        // NewQuests.
        if (!playerEnough)
        {
            newState = DialogQuestsCaller.State.Disabled;
        }
        else if (hasQuests && questsAnimation)
        {
            newState = DialogQuestsCaller.State.NewQuests;
        }
        else if ( hasQuests)
        {
            newState = DialogQuestsCaller.State.Normal;
        }
        else
        {
            newState = DialogQuestsCaller.State.NoQuests;
        }

        questsState = newState;
    }

    public DialogQuestsCaller.State questsState
    {
        get
        {
            return _questsState;
        }
        set 
        {
            // NewQuests turns the animation flag on, so a later UpdateQuestsState with quests
            // keeps NewQuests rather than Normal.
            if (value == DialogQuestsCaller.State.NewQuests && !questsAnimation)
            {
                questsAnimation = true;
            }

            _questsState = value;
            UpdateQuestButtons(value);
        }
    }

    private void UpdateQuestButtons(DialogQuestsCaller.State state)
    {
        questButtons.ForEach(q => {
             if(q != null)
                 q.SetState(state);
        });

    }

}
