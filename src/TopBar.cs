/*
 * Runs the top bar shown over the main screens. It keeps the stats panel in step with
 * CD.updatePlayer from Awake until the dialog closes, marks the tab for the current screen, and
 * slides its three parts in and out. Awake records each part's resting position, and OnShow and
 * HideImmediatly move the parts to those positions or 70 units past them. A finished show or hide
 * tween raises the static OnEndAnimation, and the other handlers pass button presses on to CD.
 */
using System;
using Model;
using UnityEngine;

public class TopBar : ControlDialog
{
	public UIButtonCustom[] tabButtons;
	public DialogCommonSettings dialogSettingsPrefab;
	public TopBarStats stats;
	public GameObject upPart;
	public GameObject rightPart;
	public GameObject downPart;
	/// <summary>
	/// Resting positions are captured in Awake. Showing returns the parts here, and hiding moves
	/// them to these positions plus the 70-unit offset.
	/// </summary>
	private Vector3 upPartPosition;
	private Vector3 rightPartPosition;
	private Vector3 downPartPosition;
	private const int offset = 70;
	public UIButtonCustom profileButton;
	public UIButtonCustom questsButton;
	public GameObject additionalButtons;

	public override void Awake()
	{
		CD.updatePlayer += UpdateView;
		upPartPosition = upPart.transform.position;
		rightPartPosition = rightPart.transform.position;
		downPartPosition = downPart.transform.position;
	}

	protected override void OnDialogClose()
	{
		CD.updatePlayer -= UpdateView;
		base.OnDialogClose();
	}

	public override void Start()
	{
		base.Start();
		UpdateView();
		Utils.CompressZ(this.transform);
	}

	void OnItemBuyOk()
	{
		Debug.LogError("TOPBAR OnItemBuyOk WTF");
	}

	public void SelectTabButton(ScreenType scene)
	{
		UIButtonCustom[] buttons = tabButtons;
		for (int i = 0; i < buttons.Length; i++)
		{
			UIButtonCustom tabButton = buttons[i];
			// The tab whose data equals the scene name is disabled in both its default and current
			// state, and every other tab is reset to normal, so the current screen's tab can't be
			// pressed again.
			if (tabButton.data == scene.ToString())
			{
				tabButton.defaultControlState = UIButton.CONTROL_STATE.DISABLED;
				tabButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			else
			{
				tabButton.defaultControlState = UIButton.CONTROL_STATE.NORMAL;
				tabButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
	}

	public void HideAdditionalButtons()
	{
		additionalButtons.SetActive(false);
	}

	public void OnShow(bool show)
	{
		// Running tweens are removed first, so a new show or hide does not compete with a
		// half-finished one on the same part.
		ClearFromITween();
		if (show)
		{
			iTween.MoveTo(upPart, iTween.Hash(new object[]
			{
				"position",
				upPartPosition,
				"time",
				1f
			}));
			// Only one tween in each direction carries the completion callback, so OnEndAnimation
			// fires once per call: when the right part arrives on show, or the up part on hide.
			iTween.MoveTo(rightPart, iTween.Hash(new object[]
			{
				"position",
				rightPartPosition,
				"time",
				1f,
				"oncompletetarget",
				base.gameObject,
				"oncomplete",
				"OnAnimationComplete"
			}));
			iTween.MoveTo(downPart, iTween.Hash(new object[]
			{
				"position",
				downPartPosition,
				"time",
				1f
			}));
		}
		else
		{
			// Hidden offsets are +70 in y for the up part, +70 in x for the right part and -70 in
			// x for the down part.
			iTween.MoveTo(upPart, iTween.Hash(new object[]
			{
				"position",
				upPartPosition + new Vector3(0f, offset, 0f),
				"time",
				1f,
				"oncompletetarget",
				base.gameObject,
				"oncomplete",
				"OnAnimationComplete"
			}));
			iTween.MoveTo(rightPart, iTween.Hash(new object[]
			{
				"position",
				rightPartPosition + new Vector3(offset, 0f, 0f),
				"time",
				1f
			}));
			iTween.MoveTo(downPart, iTween.Hash(new object[]
			{
				"position",
				downPartPosition + new Vector3(-offset, 0f, 0f),
				"time",
				1f
			}));
		}
	}

	private void ClearFromITween()
	{
		iTween tween = upPart.GetComponent<iTween>();
		if (tween != null)
		{
			UnityEngine.Object.Destroy(tween);
		}
		tween = rightPart.GetComponent<iTween>();
		if (tween != null)
		{
			UnityEngine.Object.Destroy(tween);
		}
		tween = downPart.GetComponent<iTween>();
		if (tween != null)
		{
			UnityEngine.Object.Destroy(tween);
		}
	}

	/// <summary>
	/// Applies the same hidden offsets as OnShow(false), but at once and without a tween, so
	/// OnEndAnimation is not raised.
	/// </summary>
	public void HideImmediatly()
	{
		ClearFromITween();
		upPart.transform.position = upPartPosition + new Vector3(0f, offset, 0f);
		rightPart.transform.position = rightPartPosition + new Vector3(offset, 0f, 0f);
		downPart.transform.position = downPartPosition + new Vector3(-offset, 0f, 0f);
	}

	private void OnAnimationComplete()
	{
		if (OnEndAnimation != null)
		{
			OnEndAnimation();
		}
	}

	public static event TopBar.EndAnimationDelegate OnEndAnimation;

	private void UpdateView()
	{
		stats.UpdateView();
	}

	private void OnMenu()
	{
		// Inside a tournament view, the menu button leads to the PvE screen instead of the main
		// menu.
		if (base.transform.parent.GetComponent<ControlDialogTournamentView>() != null)
		{
			CD.OnPve();
		}
		else
		{
			CD.OnMenu();
		}
	}

	private void ShowGoldShopDialog()
	{
		CD.OnGoldShop();
	}

	private void OnGoldShop()
	{
		// Tab index 0 is saved under Gold mode before the shop opens; OnCrystalsShop saves index 1
		// and opens the same shop.
		DialogServerShopModal.SaveTab(TopMenuMODE.Gold, 0);
		ShowGoldShopDialog();
	}

	private void OnCrystalsShop()
	{
		DialogServerShopModal.SaveTab(TopMenuMODE.Gold, 1);
		ShowGoldShopDialog();
	}

	private void OnReturn()
	{
		Debug.LogError("ON RETURN TOP BAR WTF");
	}

	private void OnPve()
	{
		CD.OnPve();
	}

	private void OnFriends()
	{
		CD.OnFriends();
	}

	private void OnPveTournament()
	{
		CD.OnPveTournament();
	}

	public void OnPvp()
	{
		CD.OnPvp();
	}

	private void OnSurvival()
	{
		CD.OnSurvival();
	}

	public void OnProfile()
	{
		CD.OnProfile();
	}

	private void OnSettings()
	{
		CD.OnMenu();
	}

	public delegate void EndAnimationDelegate();
}
