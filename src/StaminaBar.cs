using Model;
using UnityEngine;

/// <summary>
/// Shows the player's PVE or PVP stamina, what remains of the endurance, and plays the spending
/// of some of it.
/// </summary>
public class StaminaBar : MonoBehaviour
{
	public StaminaType type;
	public UIProgressBarAnimated bar;
	public SpriteLabel label;

	void Awake()
	{
		CD.updatePlayer += UpdateView;
	}

	void Start()
	{
		UpdateView();
	}

	void OnDestroy()
	{
		CD.updatePlayer -= UpdateView;
	}

	void UpdateView()
	{
		Show(GetStamina().remain);
	}

	/// <summary>
	/// The bar runs down by amount before the server has counted it.
	/// </summary>
	public void StaminaAnimation(int amount)
	{
		Show(GetStamina().remain - amount);
	}

	protected Stamina GetStamina()
	{
		return type == StaminaType.PVE ? CD.player.staminaPve : CD.player.staminaPvp;
	}

	protected void Show(int remain)
	{
		int endurance = GetStamina().endurance;
		bar.AnimatedValue = (float)remain / endurance;
		label.Text = remain + "/" + endurance;
	}
}
