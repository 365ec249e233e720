/*
 * Sets up one castle marker on the map: label, star state, highlight shine, captured overlay, and
 * whether the castle button and its ability icon can be used. The shine and captured overlays are
 * created from prefabs the first time they are needed and only toggled after that, so Init can be
 * called again on the same castle.
 */
using Model;
using static Model.Abilities;
using UnityEngine;

public class MapCastle : MonoBehaviour
{
    public UIButtonCustom castleButton;
    public UIStateToggleBtn starsIndicator;
    public MapTextPanel textPanel;
    public GameObject scrollBlocker;
    public ControlButtonAbility abilityButton;
    public GameObject tutorialTargetMap;
	public GameObject castleShinePrefab;
	public GameObject castleCapturedPrefab;

	private GameObject castleShine;
	private GameObject castleCaptured;

	public void Init(string name, int tournamentIndex, int stars, Ability ability, bool available, bool hightLight, bool captured)
    {
        castleButton.data = tournamentIndex.ToString();
        textPanel.Text = name;
        if (starsIndicator)
        {
            starsIndicator.SetToggleState("Stars" + stars);
        }

        // The tutorial target is kept only for tournament index 2. It is destroyed and cleared
        // otherwise, so later calls skip this step.
        if (tournamentIndex != 2 && tutorialTargetMap != null) 
        {
            GameObject.DestroyImmediate(tutorialTargetMap);
            tutorialTargetMap = null;
        }

		// The shine is hidden first, so a call with hightLight false turns off a shine shown
		// earlier.
		if (castleShine != null)
			castleShine.SetActive(false);

		if (hightLight)
		{
			if (castleShine == null)
			{
				castleShine = GameObject.Instantiate(castleShinePrefab) as GameObject;
				Utils.SetParent(castleShine.transform, transform);
			}
			else
			{
				castleShine.SetActive(true);
			}
		}

		if (castleCaptured != null)
		{
			castleCaptured.SetActive(captured);
		}
		else if (captured)
		{
			castleCaptured = GameObject.Instantiate(castleCapturedPrefab) as GameObject;
			Utils.SetParent(castleCaptured.transform, transform);
		}

        if (available)
        {
            scrollBlocker.SetActiveRecursively(false);
            castleButton.defaultControlState = UIButton.CONTROL_STATE.NORMAL;
            castleButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            abilityButton.gameObject.SetActiveRecursively(true);
            // An ability with an empty name hides the ability button. Otherwise the button shows
            // the ability with its amount label blanked.
            if (ability.name != string.Empty)
            {
                abilityButton.SetAbility(ability);
            }
            else
            {
                abilityButton.gameObject.SetActiveRecursively(false);
            }
			abilityButton.amountLabel.Text = string.Empty; 
			Utils.ChangeLayersRecursively(abilityButton.transform, "EZGui");
        }
        else
        {
            // The scroll blocker is hidden in both branches. Here the castle button is disabled,
            // including as its default state, and the ability button is hidden.
            scrollBlocker.SetActiveRecursively(false);
            if (starsIndicator)
            {
                starsIndicator.controlIsEnabled = false;
            }
            castleButton.defaultControlState = UIButton.CONTROL_STATE.DISABLED;
            castleButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            abilityButton.gameObject.SetActiveRecursively(false);
        }
    }
}
