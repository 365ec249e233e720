/*
 * Fills one shop entry's texts, currency icons and countdown clock. Init must run before Start: it
 * stores the item and shop type, picks a font size, sets prices and starts the clock. Start then
 * uses those fields to fill either the three gold-shop lines or the single description. CheckIcons
 * replaces each icon token with spaces and places an icon object over that spot. The clock
 * coroutine refreshes the remaining time every 10 seconds until one minute or less is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlServerShopItemLabel : MonoBehaviour
{
	public SpriteLabel description;
	public SpriteLabel priceReal;
	public Price priceGame;
	public GameObject goldIconsPrefab;
	public GameObject crystalIconsPrefab;
	public SpriteLabel descriptionTop;
	public SpriteLabel descriptionMidle;
	public SpriteLabel descriptionBottom;
	private TopMenuMODE shopType;
	private ServerShopProvider.Item item;
	private DateTime finishTime;
	private TimeSpan timeleft;
	public SpriteLabel clockText;
	public GameObject clockIcon;
	public GameObject clock;
	
	private void Start()
	{
		// An amount of 0 hides the top line and suppresses every icon in the gold layout.
		bool isAvailible = !item.amount.Equals(0);
		description.gameObject.SetActiveRecursively(!shopType.Equals(TopMenuMODE.Gold));
		descriptionTop.gameObject.SetActiveRecursively(shopType.Equals(TopMenuMODE.Gold) && isAvailible);
		descriptionMidle.gameObject.SetActiveRecursively(shopType.Equals(TopMenuMODE.Gold));
		descriptionBottom.gameObject.SetActiveRecursively(shopType.Equals(TopMenuMODE.Gold));
		if (shopType == TopMenuMODE.Gold) {
			// Parts are split on a blank line: part 0 goes to the middle label, part 1 goes to the
			// bottom label, and later parts are dropped. For example, "A\n\nB\n\nC" shows "A" and
			// "B".
			string[] descriptionParts = item.description.Split(new[]{"\n\n"}, StringSplitOptions.None);
			descriptionTop.Text = "{cr}" + item.amount;
			descriptionMidle.Text = descriptionParts[0];
			// The top token starts as "{cr}" and switches to "{gd}" for any item with a nonzero
			// crystal price.
			if (!item.priceCrystals.Equals(0))
				descriptionTop.Text = "{gd}" + item.amount;
			if (isAvailible) {
				CheckIcons("{gd}", goldIconsPrefab, descriptionTop, 0.8f);
				CheckIcons("{cr}", crystalIconsPrefab, descriptionTop, 0.8f);
				CheckIcons("{gd}", goldIconsPrefab, descriptionMidle, 0.5f);
				CheckIcons("{cr}", crystalIconsPrefab, descriptionMidle, 0.5f);
			}
			if (descriptionParts.Length >= 2) {
				descriptionBottom.Text = descriptionParts[1];
				if (isAvailible) {
					CheckIcons("{gd}", goldIconsPrefab, descriptionBottom, 0.5f);
					CheckIcons("{cr}", crystalIconsPrefab, descriptionBottom, 0.5f);
				}
			} else
			descriptionBottom.gameObject.SetActiveRecursively(false);
		}
		else {
			CheckIcons("{gd}", goldIconsPrefab, description, 0.8f);
			CheckIcons("{cr}", crystalIconsPrefab, description, 0.8f);
			Vector3 siseDesc = description.spriteText.TopLeft - description.spriteText.BottomRight;
			// An untimed description taller than two base line heights is moved down 10 units.
			if (item.availableInSec.Equals(0) && siseDesc.y > 2f * description.spriteText.BaseHeight) {
				Vector3 pos = description.transform.localPosition;
				description.transform.localPosition = new Vector3(pos.x, pos.y - 10, pos.z);
			}
		}
	}

	public void Init(ServerShopProvider.Item item, TopMenuMODE shopType)
	{
		this.shopType = shopType;
		this.item = item;
		// Sizes by description length are: under 20 characters gives 14, under 40 gives 11,
		// otherwise 10. A real price longer than 8 characters overrides this with 13, and the
		// locale check then subtracts 1. For example, a 30-character text with a 9-character price
		// ends at 13, or 12 in that locale.
		if (item.description.Length < 20)
			description.spriteText.characterSize = 14f;
		else if (item.description.Length < 40)
			description.spriteText.characterSize = 11f;
		else description.spriteText.characterSize = 10f;
		if (item.priceReal.Length > 8) description.spriteText.characterSize = 13f;
		if (Locale.IsHierLocale()) description.spriteText.characterSize--;

		description.Text = item.description;
		priceReal.Text = item.priceReal;
		// Whenever a real price exists, the game price is forced to zero.
		priceGame.SetPrice(string.IsNullOrEmpty(item.priceReal)?new Model.Price(item.priceGold, item.priceCrystals):Model.Price.zero); // for those who RUB only - Gold should be hidden
		StartClock(item.availableInSec);
	}

	void CheckIcons(string prefix, GameObject prefab, SpriteLabel label, float scaleFactor = 0.8f)
	{
		// Large fonts (over 12) shift the icon 6 units on x and 2 on y. The "th" locale replaces the
		// y shift with -2 or -4.
		int smallMoveY = label.spriteText.characterSize > 12f ? 2 : 0;
		int smallMoveX = label.spriteText.characterSize > 12f ? 6: 0;
		string desc = label.Text;
		string originalText = desc;
		// Tokens are found from the end, and each one is removed from the working copy. Removing
		// later tokens never shifts earlier indexes, so each pos still matches the label's
		// original text.
		int pos = desc.LastIndexOf(prefix);
		while (pos >= 0) {
			GameObject icon = (GameObject)Instantiate(prefab);

			Utils.SetParent(icon.transform, this.gameObject.transform);
			if (Locale.GetLocaleId() == "th") smallMoveY = label.spriteText.characterSize > 12f ? -2 : -4;
			icon.transform.position = new Vector3(9 + smallMoveX, 4.63f + smallMoveY, 0f) + label.spriteText.GetInsertionPointPos(label.spriteText.PlainIndexToDisplayIndex(pos));
			icon.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
			desc = desc.Remove(pos, prefix.Length);
			pos = desc.LastIndexOf(prefix);
		}
		// Every token becomes a run of spaces that reserves room for the icon placed above.
		label.Text = originalText.Replace(prefix, "         " );
	}

	private void StartClock(int sec)
	{
		DateTime now = DateTime.Now;
		// The seconds value becomes an absolute finish time. For example, 3700 seconds ends 1 h 1
		// min 40 s from now.
		timeleft = new TimeSpan(0, 0, 0, sec);
		finishTime = now + timeleft; 
		ClockUpdateView();
		// Any earlier clock is stopped because Init can run again on the same label, as
		// PositionGoods does.
		StopAllCoroutines();
		ClockUpdateView();
		StartCoroutine("ItemClock", sec);
	}

	IEnumerator ItemClock(int sec)
	{
		// The loop stops once one minute or less remains and then clears the text. With 0 seconds
		// it never runs.
		while (timeleft.TotalMinutes > 1d) {
			ClockUpdateView();
			yield return new WaitForSeconds(10);
		}
		clockText.Text = string.Empty;
	}

	void ClockUpdateView()
	{
		timeleft = finishTime - DateTime.Now;
		string resulttext = string.Empty;
		// Days show days and hours but no minutes, and under a day shows hours only when nonzero,
		// plus minutes. For example, 1 d 3 h 20 m shows "1d 3h " and 45 m shows "45m " with
		// localized suffixes.
		resulttext+= (timeleft.Days != 0 ? string.Format("{0:0}" + Locale.T("days_as_d") + " ", timeleft.Days) : string.Empty);
		resulttext+= ((timeleft.Days != 0 || (timeleft.Days == 0 && timeleft.Hours != 0)) ? string.Format("{0:0}" + Locale.T("hours_as_h") + " ", timeleft.Hours) : string.Empty);
		resulttext+= (timeleft.Days == 0 ? string.Format("{0:0}" + Locale.T("minutes_as_m") + " ", timeleft.Minutes) : string.Empty);
		clockText.Text = resulttext;
		clock.SetActiveRecursively(timeleft.CompareTo(TimeSpan.Zero) > 0);
		clockIcon.renderer.enabled = timeleft.CompareTo(TimeSpan.Zero) > 0;
	}
}
