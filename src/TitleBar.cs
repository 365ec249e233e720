/*
 * Builds and holds the list of title buttons for one rarity tab, and relays each button's select,
 * use and un-use events up to its own handler under the same names. Init only appends, so the
 * caller must clear titleButtons and the scroll list before refilling it. SelectFirst clicks the
 * first button and, until a title has ever been set, adds a tutorial key to it when that title is
 * accessible.
 */
using System.Collections.Generic;
using UnityEngine;
using Model;

public class TitleBar : Control
{
    public TitleItemButton titlePrefab;
    public UIScrollList layout;
    public int rarity = 5;

    public List<TitleItemButton> titleButtons;

	public TitleItemButton Init(List<Title> titles)
    {        
        // Returns the last button whose title is in use, or null if no title in the list is in
        // use.
        TitleItemButton titleItemActive = null;
        for (int i = 0; i < titles.Count; i++)
        {
            
            TitleItemButton titleItemButton = MonoBeahaviourExtension.Instantiate(titlePrefab);
            titleItemButton.Init(titles[i]);           
            titleButtons.Add(titleItemButton);
            // Sends the buttons' events to this bar, which relays them upward.
            titleItemButton.handler = gameObject;
            layout.AddItem(titleItemButton.gameObject);
            if (titles[i].isUsed)
            {
                titleItemActive = titleItemButton;
            }
        }

        return titleItemActive;
    }

    public List<TitleItemButton> GetButtonsList()
    {
        return titleButtons;
    }
	
	public void SelectFirst()
	{
		// Needs at least one button: an empty tab would fail when reading index 0.
		titleButtons[0].OnClick();
		if (titleButtons[0].title.isAccessible && !TutorialManager.IsTitleSetOnce())
		{
			titleButtons[0].tutorTarget.tutorKey = "select_title_caption";
		}
	}

    void OnSelectTitle(TitleItemButton button)
    {
        RaiseEvent(button, "OnSelectTitle");
    }

    void OnUseTitle(TitleItemButton button)
    {
        RaiseEvent(button, "OnUseTitle");
        
    }

    void OnUnUseTitle(TitleItemButton button)
    {
        RaiseEvent(button, "OnUnUseTitle");
    }

    public void SetInactiveAll()
    {
        foreach (TitleItemButton titleButton in titleButtons)
        {
            titleButton.SetActive(false);
        }
    }
}
