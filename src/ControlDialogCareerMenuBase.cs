/*
 * Career change screen shared by subclasses. Init builds one button per career other than the
 * player's own, laid out in a single column. Each button calls an OnCareerSelected_<career> method
 * by name, which finds that career's index in careers. Selecting a career rebuilds the knight view
 * and refreshes the description, requirement and price through virtual hooks that subclasses
 * override. OnNextLevel, OnNextFace, OnHideHelm and OnNextCareer change the preview directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ControlDialogCareerMenuBase : ControlDialog 
{
	public GameObject debug;
	public ControlCareerButton careerPrefab;
	public LayoutGrid layout;
	public GameObject knightAnimationsPrefab;
	public SpriteLabel description;
	public SpriteLabel requirement;
	public Price price;
	public GameObject hintPanel;
	public SpriteLabel hintLabel;
	public KnightView knightView;
	public UIButton lockButtonBuy;

	protected int careerIndex;
	protected string career;
	private int faceIndex = 0;
	protected int level;
	protected KnightMesh mesh;

	/// <summary>
	/// After Init this array lines up with careerButtons by index: careerButtons[i] is the button
	/// for careers[i].
	/// </summary>
	protected string[] careers = Model.Knight.GetCareersNames();
	protected List<ControlCareerButton> careerButtons;
	private bool halmOn = true;

	virtual protected Model.Price GetCareerChangePrice()
	{
		return Model.Price.zero;
	}

	virtual protected string GetCareerDescription()
	{
		return Locale.T("class__" + career);
	}

	virtual protected string GetReqiurements()
	{
		return string.Empty;
	}

	virtual public void Init()
	{
		debug.SetActiveRecursively(false);

		HideHintPanel();

		careers = Model.Knight.GetCareersNames();
		// The player's current career is filtered out, so it never gets a button.
		careers = Array.FindAll(careers, name => name != GetPlayerCareer());

		careerIndex = -1;
		level = 19;

		careerButtons = new List<ControlCareerButton>();
		for ( int i=0; i<careers.Length; i++ )
		{
			string career = careers[i];
			ControlCareerButton button = Instantiate(careerPrefab) as ControlCareerButton;
			button.transform.parent = layout.transform;
			button.scriptWithMethodToInvoke = this;
			// The method name is built from the career name, so it must match one of the
			// OnCareerSelected_ handlers below.
			button.methodToInvoke = "OnCareerSelected_" + career;
			// The shield number comes from the player's knight level. Level 12 gives
			// ((12-1)/5)%4+1 = 3, so Shield3, while level 21 wraps back to Shield1.
			button.Init(career, "Textures/HighRes/Armors/" + career + "/Shield" + ( ( (CD.player.knight.level-1) / 5) % 4 + 1));
			careerButtons.Add(button);
		}

		layout.columnCount = 1;
		layout.rowStep = FeatureUpdateManager.SamuraiAndNinjaClasses ? new Vector3(0, -50, 0) : new Vector3(0, -65, 0);
		layout.Refresh();
		// careerIndex is -1 at this point, so the first career is always built; careers must hold
		// at least one entry.
		OnCareerSelected(0);
		
		Utils.CompressZ(transform);
	}

	virtual protected string GetPlayerCareer()
	{
		return CD.player.career;
	}

	/// <summary>
	/// Each of these handlers relies on its career being present in careers, because FindIndex
	/// returns -1 otherwise.
	/// </summary>
	void OnCareerSelected_normal()
	{
		int i = Array.FindIndex(this.careers, x => x == "normal");
		this.OnCareerSelected(i);
	}

	void OnCareerSelected_warlock()
	{
		int i = Array.FindIndex(this.careers, x => x == "warlock");
		this.OnCareerSelected(i);
	}

	void OnCareerSelected_alchemist()
	{
		int i = Array.FindIndex(this.careers, x => x == "alchemist");
		this.OnCareerSelected(i);
	}

	void OnCareerSelected_paropank()
	{
		int i = Array.FindIndex(this.careers, x => x == "paropank");
		this.OnCareerSelected(i);
	}
	
	void OnCareerSelected_samurai()
	{
		int i = Array.FindIndex(this.careers, x => x == "samurai");
		this.OnCareerSelected(i);
	}
	
	void OnCareerSelected_ninja()
	{
		int i = Array.FindIndex(this.careers, x => x == "ninja");
		this.OnCareerSelected(i);
	}

	void OnCareerSelected(int index)
	{	
		// The knight model is rebuilt only when the selection changes. Shield tints are reapplied
		// on every call: the selected shield is darkened to 0.1 grey and the others are reset to
		// white.
		if (careerIndex != index)
		{
			careerIndex = index;
			career = careers[careerIndex];
			UpdateArmorModel();
		}

		for(int i = 0; i < careers.Length; i++)
		{
			SpriteTiledCenter shield = careerButtons[i].GetComponentInChildren<SpriteTiledCenter>();
			if (i == careerIndex)
			{
				Utils.SetMaterialColor(shield.gameObject, new Color(0.1f, 0.1f, 0.1f), false);
			}
			else
			{
				Utils.SetMaterialColor(shield.gameObject, new Color(1f, 1f, 1f), false);
			}
		}
	}

	public void OnNextLevel()
	{
		// Starting from 19, level steps to 1, then 6, 11 and 16, then back to 1 because 21 exceeds
		// 19.
		if ((level+=5) > 19)
		{
			level = 1;
		}
		
		UpdateArmorModel();
	}
	
	public void OnNextFace()
	{
		KnightHead.FaceType[] faces = new KnightHead.FaceType[] 
		{ 
			KnightHead.FaceType.man1,
			KnightHead.FaceType.man2,
			KnightHead.FaceType.man3,
			KnightHead.FaceType.man4,
			KnightHead.FaceType.man5,

			KnightHead.FaceType.girl1,
			KnightHead.FaceType.girl2,
			KnightHead.FaceType.girl3,
			KnightHead.FaceType.girl4,
			KnightHead.FaceType.girl5,
		};
		
		// faceIndex starts at 0 and is incremented first, so the first call shows man2, and after
		// girl5 it wraps to man1. The choice is also written to the player's knight face.
		faceIndex++;
		
		if(faceIndex == faces.Length)
		{
			faceIndex = 0;
		}
		
		CD.player.knight.face = (int)faces[faceIndex];
		knightView.SetHead(faces[faceIndex]);
	}
	
	public void OnHideHelm()
	{
		halmOn = !halmOn;
		knightView.PutHelm(halmOn);
	}
	
	public void OnNextCareer()
	{
		// Cycles through its own fixed list of six careers rather than careers, while sharing
		// careerIndex with the button selection.
		string[] careers = new string[] { "paropank", "alchemist", "warlock", "normal", "samurai", "ninja" };
		
		careerIndex++;
		
		if (careerIndex == careers.Length)
		{
			careerIndex = 0;
		}
		
		career = careers[careerIndex];
		UpdateArmorModel();
	}

	virtual public void OnBack()
	{
	}
	
	virtual public void OnBuy()
	{
	}
		
	protected void ShowHintPanel(string text)
	{
		hintLabel.Text = text;
		hintPanel.SetActiveRecursively(true);
	}

	protected void HideHintPanel()
	{
		hintPanel.SetActiveRecursively(false);
	}

	protected void UpdateArmorModel()
	{
		knightView.Create(career, CD.player.knight.level);
		Utils.ChangeLayersRecursively(knightView.GetKnight(), "EZGui");
		description.Text = GetCareerDescription();
		requirement.Text = GetReqiurements();

		// A crystal price above 100000 shows the lock button and displays only the excess: 100250
		// shows 250 crystals and no gold.
		if (GetCareerChangePrice().crystals > 100000)
		{
			lockButtonBuy.gameObject.SetActiveRecursively(true);
			price.SetPrice(new Model.Price(0, GetCareerChangePrice().crystals - 100000));
		}
		else
		{
			lockButtonBuy.gameObject.SetActiveRecursively(false);
			price.SetPrice(GetCareerChangePrice());
		}

		
	}

}
