/*
 * Shows a career selection menu with one button per career other than the player's own, plus a 3D
 * knight preview, a description and a fixed price. Buttons invoke OnCareerSelected_<career>, which
 * finds that career's position in the filtered array and updates the preview and the button
 * highlight. OnFinish hands the chosen career to listeners through data, and OnBack raises
 * OnReturn. OnBuy swaps the knight's armor for the chosen career's pieces.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;

public class ControlDialogCareerMenu : ControlDialog
{
	public ControlCareerButton careerPrefab;

	public LayoutGrid layout;

	public Transform armor;

	public GameObject knightAnimationsPrefab;

	public SpriteLabel description;

	public Price price;

	public GameObject hintPanel;

	public SpriteLabel hintLabel;

	public TopMenu topMenuPrefab;

	protected TopMenu topMenu;

	protected int careerIndex;

	protected string career;

	protected int level;

	protected KnightMesh mesh;

	/// <summary>
	/// This order sets the button order. Init filters the array, so indices are only meaningful
	/// after that.
	/// </summary>
	private string[] careers = new string[6] { "normal_player", "paropank", "alchemist", "warlock", "samurai", "ninja" };

	/// <summary>
	/// The price shown for every career; UpdateArmorModel applies it on each selection.
	/// </summary>
	private Model.Price careerChangePrice = new Model.Price(0, 10);

	protected List<ControlCareerButton> careerButtons;

	public void Init()
	{
		HideHintPanel();
		topMenu = (TopMenu)Object.Instantiate(topMenuPrefab);
		topMenu.Init(base.transform, base.transform.parent.parent, TopMenuMODE.Armor, Locale.T("armor_shop__title"));
		topMenu.backButton.scriptWithMethodToInvoke = this;
		string playerCareer = CD.player.career;
		// The player's own career (normal_player for a "normal" player) is removed, so indices refer to the filtered array.
		careers = System.Array.FindAll(careers, (string name) => name != playerCareer && !(playerCareer == "normal" && name == "normal_player"));
		careerIndex = 0;
		career = careers[careerIndex];
		level = 20;
		careerButtons = new List<ControlCareerButton>();
		for (int i = 0; i < careers.Length; i++)
		{
			string careerName = careers[i];
			// A "normal" player does not get the normal_player button; that entry is already
			// removed from careers, so button and career indices match.
			if (!(playerCareer == "normal") || !(careerName == "normal_player"))
			{
				ControlCareerButton controlCareerButton = (ControlCareerButton)Object.Instantiate(careerPrefab);
				controlCareerButton.transform.parent = layout.transform;
				// The built name matches the OnCareerSelected_ handlers below, one per career
				// string.
				controlCareerButton.methodToInvoke = "OnCareerSelected_" + careerName;
				// Each career needs a Shield4 texture under Textures/HighRes/Armors/<career>.
				controlCareerButton.Init(careerName, "Textures/HighRes/Armors/" + careerName + "/Shield4");
				careerButtons.Add(controlCareerButton);
			}
		}
		layout.columnCount = 1;
		layout.Refresh();
		UpdateArmorModel();
	}

	private void OnCareerSelected_normal_player()
	{
		// Looked up by name rather than a fixed index, because filtering in Init shifts positions.
		// For a paropank player, for example, warlock moves from index 3 to 2.
		int index = System.Array.FindIndex(careers, (string x) => x == "normal_player");
		OnCareerSelected(index);
	}

	private void OnCareerSelected_warlock()
	{
		int index = System.Array.FindIndex(careers, (string x) => x == "warlock");
		OnCareerSelected(index);
	}

	private void OnCareerSelected_alchemist()
	{
		int index = System.Array.FindIndex(careers, (string x) => x == "alchemist");
		OnCareerSelected(index);
	}

	private void OnCareerSelected_paropank()
	{
		int index = System.Array.FindIndex(careers, (string x) => x == "paropank");
		OnCareerSelected(index);
	}

	private void OnCareerSelected_samurai()
	{
		int index = System.Array.FindIndex(careers, (string x) => x == "samurai");
		OnCareerSelected(index);
	}

	private void OnCareerSelected_ninja()
	{
		int index = System.Array.FindIndex(careers, (string x) => x == "ninja");
		OnCareerSelected(index);
	}

	private void OnCareerSelected(int index)
	{
		// The preview is rebuilt only when the selection changes, but highlights are refreshed on
		// every call.
		if (careerIndex != index)
		{
			careerIndex = index;
			career = careers[careerIndex];
			UpdateArmorModel();
		}
		// Relies on careerButtons holding one button per careers entry, in the same order.
		for (int i = 0; i < careers.Length; i++)
		{
			ControlCareerButton controlCareerButton = careerButtons[i];
			if (i == careerIndex)
			{
				controlCareerButton.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
			}
			else
			{
				controlCareerButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
	}

	public void OnFinish()
	{
		// The selected career string reaches listeners through data before the dialog closes.
		data = career;
		RaiseEvent();
		CloseDialog();
	}

	public void OnBack()
	{
		RaiseEvent(this, "OnReturn");
	}

	public void OnBuy()
	{
		PlayerProfile player = CD.player;
		// Returns without any change when the money check fails.
		bool enoughMoney = Model.Price.checkEnoughMoney(player, price.price, -65f);
		if (!enoughMoney)
		{
			return;
		}
		Debug.LogError("DEPRECATED!");
		DialogMessageBox dialogMessageBox = DialogMessageBox.ShowMessage(Locale.T("class__changed"));
		dialogMessageBox.eventName = string.Empty;
		dialogMessageBox.eventNameCancel = string.Empty;
		dialogMessageBox.transform.position = new Vector3(0f, 0f, -50f);
		Model.Knight knight = Model.Knight.GetKnight();
		// Each armor part is replaced by the selected career's piece at the same level as the
		// piece it replaces.
		foreach (Model.Armor.Type type in Model.Armor.armorParts)
		{
			Model.Armor armor = knight.armors[(int)type];
			knight.armors[(int)type] = Model.Armor.Find(career, type, armor.level);
		}
		Debug.LogError("TODO update knight");
		RaiseEvent(this, "OnArmorShop");
	}

	private void ShowHintPanel(string text)
	{
		hintLabel.Text = text;
		hintPanel.SetActiveRecursively(true);
	}

	private void HideHintPanel()
	{
		hintPanel.SetActiveRecursively(false);
	}

	protected void UpdateArmorModel()
	{
		// The old preview is destroyed before the new model is attached, so only one knight shows.
		Utils.DestroyAllChildren(armor);
		Transform armorModel = GetArmorModel();
		Utils.SetParent(armorModel, armor);
		description.Text = Locale.T("class__" + career);
		price.SetPrice(careerChangePrice);
	}

	protected Transform GetArmorModel()
	{
		GameObject prefab = KnightMesh.GetPrefab();
		GameObject model = (GameObject)Object.Instantiate(prefab);
		model.transform.localPosition = Vector3.zero;
		model.transform.localScale = new Vector3(10f, 10f, 10f);
		// The preview is scaled tenfold and turned 270 degrees around Y. Animation stays stopped
		// until the clips are copied and idle starts.
		model.transform.localRotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
		model.animation.Stop();
		// The preview is built from the current knight returned by Model.Knight.GetKnight.
		Model.Knight knight = Model.Knight.GetKnight();
		mesh = new KnightMesh(model.transform, knight);
		SetMaterials(knight);
		CopyAnimaitons(knightAnimationsPrefab.animation, model.animation);
		model.animation.Play("idle");
		// Idle playback speed is picked at random between 0.9 and 1.1.
		model.animation["idle"].speed = Random.Range(0.9f, 1.1f);
		return model.transform;
	}

	protected void SetMaterials(Model.Knight knight)
	{
		// Assumes the knight has eight armor slots.
		for (int i = 0; i < 8; i++)
		{
			mesh.UpdateMaterial(knight.armors[i]);
		}
	}

	protected void CopyAnimaitons(Animation src, Animation dst)
	{
		// Adds only clips the model lacks, and clips already on the model are kept.
		foreach (AnimationState item in src)
		{
			if (!dst[item.name])
			{
				dst.AddClip(src[item.name].clip, item.name);
			}
		}
	}

	protected override void OnDialogClose()
	{
		// Logs a Flurry event before the base close handling.
		Flurry.LogEvent("IAPCatalogCancel");
		base.OnDialogClose();
	}
}
