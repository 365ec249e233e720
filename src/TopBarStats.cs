/*
 * Fills the top bar's level, experience, gold and crystal labels and sliders from CD.player each
 * time UpdateView runs. Its shop handlers save a Gold-mode tab index, 0 or 1, before opening the
 * gold shop.
 */
using Model;
using UnityEngine;

public class TopBarStats : MonoBehaviour
{
	public SpriteLabel gold;
	public SpriteLabel expirience;
	public SpriteLabel crystals;
	public SpriteLabel level;
	public UISlider sliderXp;
	public UISlider sliderGold;
	private static readonly string XP_TAG = " xp";
	private static readonly string K_FORMAT = "0.0k";
	private static readonly float FORMAT_CHANGE_THRESOLD = 1000f;
	private static readonly float SIZE_CHANGE_THRESOLD = 100000f;

	public void UpdateView()
	{
		PlayerProfile player = CD.player;
		level.Text = player.experience.level.ToString();
		// At 100000 total xp or more, the slider text shrinks to size 10 and the " xp" suffix is
		// left off, so the longer numbers fit.
		bool isLargeTotal = player.experience.total >= SIZE_CHANGE_THRESOLD;
		if (isLargeTotal)
		{
			sliderXp.spriteText.characterSize = 10f;
		}
		// A total of zero or less is shown as a full bar with the level-cap text, instead of
		// dividing by it.
		if (player.experience.total > 0)
		{
			sliderXp.Value = (float)player.experience.current / (float)player.experience.total;
			string currentText = XpToString((float)player.experience.current);
			string totalText = Locale.T("max_capacity", new object[]
			{
				XpToString((float)player.experience.total)
			});
			if (!isLargeTotal)
			{
				currentText += XP_TAG;
				totalText += XP_TAG;
			}
			sliderXp.Text = currentText;
			expirience.Text = totalText;
		}
		else
		{
			sliderXp.Value = 1f;
			sliderXp.Text = Locale.T("top_bar_level_cap");
			expirience.Text = string.Empty;
		}
		sliderGold.Value = (float)player.gold / (float)player.maxGold;
		sliderGold.Text = player.gold.ToString();
		gold.Text = Locale.T("max_capacity", new object[]
		{
			player.maxGold.ToString("N0")
		});
		crystals.Text = player.crystals.ToString("N0");
	}

	private void OnGoldShop()
	{
		DialogServerShopModal.SaveTab(TopMenuMODE.Gold, 0);
		CD.OnGoldShop();
	}

	private void OnCrystalsShop()
	{
		DialogServerShopModal.SaveTab(TopMenuMODE.Gold, 1);
		CD.OnGoldShop();
	}

	/// <summary>
	/// Values above 1000 are divided by 1000 and shown with one decimal and a literal k, so 2500
	/// becomes "2.5k". Exactly 1000 stays "1000" because the test is strict.
	/// </summary>
	private string XpToString(float val)
	{
		string format = "0";
		if (val > FORMAT_CHANGE_THRESOLD)
		{
			val /= FORMAT_CHANGE_THRESOLD;
			format = K_FORMAT;
		}
		return val.ToString(format);
	}
}
