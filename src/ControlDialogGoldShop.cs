/*
 * Runs the gold shop dialog. Start logs the catalog event, builds the top menu, fills the Facebook
 * bonus row and the player's invite code, then restores the last tab from player prefs. While the
 * dialog is enabled it listens to StoreKit, and every delivery, failure, restore or cancel hides
 * the hint panel and clears the buying flag. Tab choices are written to the GoldShopTab prefs node
 * under the shop type's name. Friend codes are checked locally before being reported.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ControlDialogGoldShop : ControlDialog {	
	
	/// <summary>
	/// Gold shown on the Facebook row, formatted with N0, so 1000 reads "+ 1,000" under a culture
	/// that groups with commas.
	/// </summary>
	const int FACEBOOK_BONUS = 1000;
	
	public AbstractTopMenu topMenuPrefab;
	protected AbstractTopMenu topMenu;
	
	public GameObject hintPanel;
	public SpriteText hintLabel;
	
	public SpriteLabel codeLabel;
	
	protected bool buying = false;
	
	public SpriteLabel gold1Label;
	public SpriteLabel gold2Label;
	public SpriteLabel gold3Label;
	public SpriteLabel gold4Label;
	public SpriteLabel price1Label;
	public SpriteLabel price2Label;
	public SpriteLabel price3Label;
	public SpriteLabel price4Label;
	
	public SpriteLabel crystal1Label;
	public SpriteLabel crystal2Label;
	public SpriteLabel crystal3Label;
	public SpriteLabel crystal4Label;
	public SpriteLabel crystalPrice1Label;
	public SpriteLabel crystalPrice2Label;
	public SpriteLabel crystalPrice3Label;
	public SpriteLabel crystalPrice4Label;
	
	public UITextField codeInput;		
	
	public GameObject friendCode;
	
	/// <summary>
	/// panels and tabs are parallel arrays. SelectTab walks panels by index and touches tabs[n] for
	/// each one, so tabs needs at least as many entries as panels.
	/// </summary>
	public GameObject[] panels;
	public UIStateToggleBtn[] tabs;
	protected int currentTab;
	
	/// <summary>
	/// Set near the end of Start. Until then SelectTab only records and saves the index and leaves
	/// the panels untouched.
	/// </summary>
	protected bool initialized = false;
	
	public SpriteLabel amountFacebook;
	public ControlButtonTint buttonFacebook;
	
	protected InviteFriend inviteFriend;
	
#region Initialization
	public override void Start() 
	{		
		Flurry.LogEvent("IAPScreenToCatalog");
		base.Start();
		
		var p = CD.player;
		
		inviteFriend = InviteFriend.Instance;
		inviteFriend.OnUpdate += () => { };
		
		initTopMenu();
		
		amountFacebook.Text = "+ " + FACEBOOK_BONUS.ToString("N0");
		// The Facebook bonus button stays disabled once the like has been recorded in common
		// settings.
		buttonFacebook.controlEnabled = !Model.CommonSettings.Get.IsLikedInFacebook();
		codeLabel.Text = inviteFriend.GetCode();
		
		// Must be set before the SelectTab call below, otherwise the restored tab would be saved
		// but its panel would not be shown.
		initialized = true;
		
		currentTab = LoadTab();		
		SelectTab(currentTab);
		
		HideHintPanel();
		
		StartCoroutine(updateCoinsRoutine());
	}
	
	IEnumerator updateCoinsRoutine() {
		while(true) {
			Debug.Log("Updating balance");
			yield return new WaitForSeconds(60);
		}
	}
	
	protected virtual void initTopMenu()
	{
		topMenu = MonoBeahaviourExtension.Instantiate<AbstractTopMenu>(topMenuPrefab);
		topMenu.Init(transform, transform.parent, TopMenuMODE.Gold, Locale.T("gold_shop__title"));
	}
#endregion
	
#region Code or email
	void HideCodeControls()
	{
		friendCode.SetActiveRecursively(false);
		// Besides being deactivated, the friend-code block is moved far off to (1000, 0, 1000) so
		// it stays out of view.
		friendCode.transform.localPosition = new Vector3(1000, 0, 1000);
	}
	
	
	public void OnCodeEntered(IKeyFocusable control) {
		// Rejects input that is empty, shorter than 8 characters, or equal to the player's own
		// code compared case-insensitively. All three cases show the same message. Valid codes are
		// reported and the entry controls are hidden.
		if(string.IsNullOrEmpty(codeInput.Content) || codeInput.Content.Length < 8 || inviteFriend.GetCode().ToUpper() == codeInput.Content.ToUpper()) {
			DialogMessageBox.ShowMessage(Locale.T("gold_shop__enter_at_least_x_symbols"));
		} else {		
			inviteFriend.ReportFriendCode(codeInput.Content);			
			HideCodeControls();
    	}
	}
#endregion
		
#region Events, when close
	protected override void OnDisable() {		
		base.OnDisable();
		// Each handler is detached with a new delegate instance; removal still works because
		// delegates compare equal on target and method. Paired with OnEnable so the dialog reacts
		// to StoreKit only while enabled.
		StoreKit.OnProvideContent     -= new StoreKit.StoreKitContentDelegate(OnProvideContent);
        StoreKit.OnFailedTransaction  -= new StoreKit.StoreKitDelegate(OnTransactionUpdate);
        StoreKit.OnRestoreTransaction -= new StoreKit.StoreKitDelegate(OnTransactionUpdate);
        StoreKit.OnCancelledTransaction -= new StoreKit.StoreKitDelegate(OnTransactionUpdate);
	}
	
	protected void OnEnable() {
		StoreKit.OnProvideContent     += new StoreKit.StoreKitContentDelegate(OnProvideContent);
        StoreKit.OnFailedTransaction  += new StoreKit.StoreKitDelegate(OnTransactionUpdate);
        StoreKit.OnRestoreTransaction += new StoreKit.StoreKitDelegate(OnTransactionUpdate);
        StoreKit.OnCancelledTransaction += new StoreKit.StoreKitDelegate(OnTransactionUpdate);
	}
	
	protected override void OnDialogClose()
	{
		Flurry.LogEvent("IAPCatalogCancel");
		
		base.OnDialogClose();
	}
	
	/// <summary>
	/// A delivered purchase is handled like any other finished transaction, and only its product id
	/// is passed on.
	/// </summary>
	protected void OnProvideContent(StoreKit.Content content) {		
		OnTransactionUpdate(content.productId);
	}
	
	/// <summary>
	/// Any StoreKit outcome ends the pending state: the hint panel is hidden and buying is cleared.
	/// </summary>
	protected void OnTransactionUpdate(string productId) {
		HideHintPanel();
		buying = false;
	}	
#endregion
	
#region Tab switching
	void OnTab1()
	{
		SelectTab(0);
	}
	void OnTab2()
	{
		SelectTab(1);
	}
	void OnTab3()
	{
		SelectTab(2);
	}
	
	/// <summary>
	/// Saves the index under the Gold key on every call, including the one from Start. Once
	/// initialized, it activates only panels[index] and sets its tab to Active and all the others
	/// to Normal.
	/// </summary>
	public void SelectTab(int index)
	{
		Debug.Log("enablePanel: " + index);
		
		currentTab = index;
		SaveTab(TopMenuMODE.Gold, index);
		
		if(initialized) {
			for(int n = 0; n != panels.Length; n++) {
				panels[n].SetActiveRecursively(n == index);				
				tabs[n].SetToggleState((n == index ? "Active" : "Normal"));
			}
		}
	}
#endregion
	
#region Hints
	void ShowHintPanel(string text) {
		hintLabel.Text = text;
		hintPanel.SetActiveRecursively(true);
	}
	
	void HideHintPanel() {
		hintPanel.SetActiveRecursively(false);
	}
#endregion
	
	void OnApplicationPause(bool pause) {
	}
	
#region Free coins
	public void OnTapjoy()
	{
		Debug.Log("TapJoy");
		
		Music.Instance.Stop();
	}
	
	public void OnFacebook()
	{
		Debug.Log("OnFacebook");
		
		// Disables the button and records the like first, so the bonus can be claimed once per
		// saved settings. The bonus is then delivered as a StoreKit content grant with product id
		// FacebookLike.
		buttonFacebook.controlEnabled = false;
		
		var p = CD.player;
		Model.CommonSettings.Get.SetLikedInFacebook();
		
		DialogMessageBox.ShowMessage(gameObject, Locale.T("free__gold_earned", FACEBOOK_BONUS));
		
		Debug.LogError("DEPRECATED!");
		StoreKit.GetInstance().ProvideContent(new StoreKit.Content() { productId = "FacebookLike" });
	}
#endregion
	
#region Referral codes
	public void OnEnterCode()
	{
		Debug.Log("Enter code");
	}
#endregion
	
#region Saving and loading state
	/// <summary>
	/// Static so other screens can preset the tab. The value is stored in the GoldShopTab node
	/// under the enum name, e.g. key Gold for TopMenuMODE.Gold.
	/// </summary>
	public static void SaveTab(TopMenuMODE _shopType, int _index) {
        Debug.Log("GoldShop.SaveTab: " + _index);
        var settings = CD.player.personalSettings.GetPrefs();
        var node = settings.GetNode("GoldShopTab");
        node.SetInt(_shopType.ToString(), _index);
    }
    
    /// <summary>
    /// Reads back only the Gold key and falls back to tab 0 when nothing was saved.
    /// </summary>
    protected int LoadTab()
    {
        var settings = CD.player.personalSettings.GetPrefs();
        var node = settings.GetNode("GoldShopTab");
        return node.GetInt(TopMenuMODE.Gold.ToString(), 0);
    }
#endregion
}
