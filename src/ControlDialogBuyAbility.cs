/*
 * Shows one ability for purchase and lets the player buy a chosen quantity of it. Init fills the
 * title, owned count, pack size and info picture, then asks the shop provider to fetch; the fetch
 * callback sets the price and shows or hides the buy and locked widgets. Holding an arrow button
 * changes currentAmount and the price, repeating faster the longer it is held. OnBuyAbility checks
 * funds for that quantity, adds it to the local ability and sends the purchase; when the purchase
 * completes, OnBack equips and raises CloseBuyAbilityDialog. item is set only in the fetch
 * callback, so buying and quantity changes do nothing before the fetch completes.
 */
using UnityEngine;


public class ControlDialogBuyAbility : ControlDialog 
{
	public UIButtonCustom buyButton;	
	public Price price;
	public AudioClip buySound;
	public SpriteLabel abilityTitle;
	public SpriteLabel abilityAmount;
	public SpriteLabel abilityPackSize;
	public GameObject infoPicture;	
	public SpriteLabel infoDescription;			
	public GameObject locked;
	public SpriteLabel lockedDescr;
	public GameObject selectionBar;
	
	/// <summary>
	/// The player's entry for this ability from provider.abilities, or a new zero-amount one if the
	/// player has none; OnBuyAbility adds to its amount directly.
	/// </summary>
	private Model.Abilities.Ability ability;		
	protected string abilityName;
	protected Model.MagicShopProvider provider;
	/// <summary>
	/// Shop listing for this ability, found in the fetch callback; null means it is not on sale,
	/// and then buying and the arrow handlers return early.
	/// </summary>
	protected Model.MagicShopProvider.Item item;	
	
	public UIButton upArrow;
	public UIButton downArrow;
	/// <summary>
	/// Number of units to buy; it starts at the pack size, and each arrow step moves it by one
	/// within 1..100.
	/// </summary>
	private int currentAmount;
	private bool upButtonPress = false;
	private bool downButtonPress = false;
	/// <summary>
	/// Seconds an arrow has been held; nextTime is the held time at which the next repeat step
	/// fires.
	/// </summary>
	private float time = 0;
	private float nextTime;	
	
	public override void Start()
	{
		base.Start();
		// Zero price until Init's fetch callback sets the real one.
		price.SetPrice(0,0);
	}
	
	public void Init(Model.MagicShopProvider provider, string name)
	{		
		this.abilityName = name;		
		abilityTitle.Text = Locale.T("ability_title__" + abilityName);
		
		ability = provider.abilities.Find( x => x.name == abilityName );
		if( ability == null )
		{
			// Fallback with amount 0, so the count label is hidden later by the amount != 0 check.
			ability = new Model.Abilities.Ability(abilityName, 0, -1);
		}
				
		int packSize = Model.Abilities.GetAbilityPackSize(ability.name);
		// The quantity starts at one pack, so the first price shown equals the pack price.
		currentAmount = packSize;
		abilityPackSize.Text = "+" + packSize;
		abilityAmount.Text = ability.amount.ToString();	
		infoDescription.Text = Locale.T("ability_description__" + abilityName);
		SetAbilityInfoPicture(name);
		
		// Stored so that OnBuyAbility, Buy and OnBack use the same provider that Init fetched.
		this.provider = provider;
		
		provider.Fetch(()=>
		{			
			item = provider.abilitiesToBuy.Find( a => a.ability == name );			
			if(item != null )
			{				
				// Unit prices are scaled by the pack size: for example, priceGold 10 with a pack
				// of 5 shows 50 gold.
				price.SetPrice( item.priceGold * packSize, item.priceCrystals * packSize );
			}
			else
			{
				price.SetPrice(0,0);
			}
			
			// Only an item that exists and is not locked can be bought; otherwise the buy label is
			// blanked and the locked overlay is shown.
			var isItemActive = item != null && !item.locked;
			if(isItemActive)
			{
				this.buyButton.GetComponentInChildren<SpriteLabel>().Text = Locale.T("magic_shop__buy_button");
			}
			else
			{
				this.buyButton.GetComponentInChildren<SpriteLabel>().Text = string.Empty;
			}
			locked.SetActiveRecursively(!isItemActive);	
			selectionBar.SetActiveRecursively(true);
			// The count shows only when the player owns some and the position is at or above
			// ControlAbilityDrop.EmptyPosition.
			abilityAmount.gameObject.SetActiveRecursively(ability.amount != 0 && ability.position >= ControlAbilityDrop.EmptyPosition);
			buyButton.gameObject.SetActiveRecursively(true);
			price.gameObject.SetActiveRecursively(true);
			
			// For a locked item the count is cleared and the lock reason is shown instead.
			if(item != null && item.locked)
			{
				abilityAmount.Text = string.Empty;
				lockedDescr.Text = item.lockedDescription;
			}	
			
			// Tutorial checks run only after the widgets reach their final state.
			TutorialManager.GetInstance().CheckAll();	
		});
	}
	
	protected void SetAbilityInfoPicture(string abilityName)
	{
		// Old pictures are removed first, so calling Init again does not stack pictures.
		Utils.DestroyAllChildren(infoPicture.transform);		
		string path = "Prefabs/AbilityInfos/" + abilityName;
			
		GameObject picture = (GameObject)Instantiate(Resources.Load(path));
		Utils.SetParent(picture.transform, infoPicture.transform);
		picture.transform.localPosition = new Vector3(0, 0, -5);
		picture.transform.localScale = (GetScale(abilityName));			
	}
	
	/// <summary>
	/// Abilities of the samurai or ninja careers get a uniform 0.7 scale; all others get (0.5, 0.5,
	/// 0.6).
	/// </summary>
	private Vector3 GetScale(string name)
	{
		if(Model.Abilities.GetAbilityCareerByName(name) == "samurai" ||
			Model.Abilities.GetAbilityCareerByName(name) == "ninja")
			{
				return new Vector3(0.7f, 0.7f, 0.7f);
			}
		return new Vector3(0.5f, 0.5f, 0.6f);
	}
	
	public void OnBuyAbility()
	{
		Debug.Log("OnBuyAbility");
		
		// Returns when no listing was fetched yet or the ability is not on sale.
		if(item == null) return;
		Debug.Log(item.ToString() + item.ability);		
			
		int packSize = Model.Abilities.GetAbilityPackSize(ability.name);
		
		// The cost is the unit price times currentAmount: for example, 3 units at 20 gold check
		// against 60 gold.
		bool enoughMoney = Model.Price.checkEnoughMoney(	new Model.Price(provider.Gold, provider.Crystals), 
													  	new Model.Price(item.priceGold * currentAmount, item.priceCrystals * currentAmount), 
														-65);
		if(enoughMoney)
		{
			AudioSourceWithFilts.PlayClipAtPoint(buySound, Vector3.zero);
			// The local count is raised at once; the label is refreshed from provider.abilities
			// only in Buy's callback.
			ability.amount += currentAmount;
			
			Buy( item, currentAmount );
		}
	}
	
	private void Buy(Model.MagicShopProvider.Item item, int amount)
	{
		// The purchase callback reloads the count from the provider's list (blank if absent),
		// marks the first purchase for the tutorial, then closes through OnBack.
		provider.Buy(item, amount , () => {	
			
			var curAbility = provider.abilities.Find( x => x.name == abilityName );
			if(curAbility != null)
			{
				abilityAmount.Text = curAbility.amount.ToString();
			}
			else
			{
				abilityAmount.Text = string.Empty;
			}
			
			TutorialManager.SetMagicBougthOnce();
			Debug.LogError("MAYBE BUG!!!");
			OnBack();
		});
	}
	
	public void OnReturn()
	{
	}
	
	public void OnBack()
	{
		// The layout is equipped first; the close event is raised only in Equip's callback.
		provider.Equip( ()=>{
			RaiseEvent( this, "CloseBuyAbilityDialog" );
		});	
	}
	
	/// <summary>
	/// Polls the arrows every frame. While either is held, time grows, and each time it passes
	/// nextTime one step fires and nextTime advances by 0.3 s before 2 s, 0.2 s before 3 s, 0.1 s
	/// before 5 s, then 0.05 s. Steps fire after about 0.6, 0.9 ... 2.1, then 2.3 s; no step fires
	/// on the press itself.
	/// </summary>
	void Update()
	{		
		downButtonPress = false;
		upButtonPress = false;
		
		if(downArrow.controlState == UIButton.CONTROL_STATE.ACTIVE)
		{
			downButtonPress = true;
		}
		if(upArrow.controlState == UIButton.CONTROL_STATE.ACTIVE)
		{
			upButtonPress = true;
		}
		
		if(!downButtonPress && !upButtonPress)
		{
			// Releasing both arrows resets the timer, so the next hold again waits 0.6 s.
			time = 0;
			nextTime = 0.6f;
		}
		
		if(time > nextTime)
		{
			if(time < 2.0f)
			{
				nextTime += 0.3f;
			}
			else if(time < 3.0f)
			{
				nextTime += 0.2f;
			}
			else if(time < 5.0f)
			{
				nextTime += 0.1f;
			}
			else
			{
				nextTime += 0.05f;
			}
			
			if(downButtonPress)
			{
				OnDownAmount();
			}
			
			if(upButtonPress)
			{
				OnUpAmount();				
			}
		}
		
		// time is advanced after the check, so it counts from the first held frame.
		time += Time.deltaTime;
		
	}
	
	private void OnUpAmount()
	{
		if(item == null || item.locked)
			return;
			
		if(currentAmount < 100)
		{
			currentAmount++;
		}
		
		abilityPackSize.Text = "+" + currentAmount; 
		SetPrice();
	}
	
	private void OnDownAmount()
	{
		if(item == null || item.locked)
			return;
			
		if(currentAmount > 1)
		{
			currentAmount--;
		}
				
		abilityPackSize.Text = "+" + currentAmount; 
		SetPrice();
	}
	
	/// <summary>
	/// Price shown is the unit price times currentAmount; without an item it only logs.
	/// </summary>
	private void SetPrice()
	{
		if(item != null)
		{
			price.SetPrice( item.priceGold * currentAmount, item.priceCrystals * currentAmount );
		}
		else
		{
			Debug.LogError( "ControlDialogBuyAbility: item is null");
		}
	}
}
