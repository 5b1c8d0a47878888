/*
 * Builds and runs the shop board of the main menu. It makes a pack card from a prefab for each
 * entry in the sorting list that is an active mission, and for each such active bundle that is
 * still needed. It fills in each card's texts, prices and bundle discount, and keeps unbought
 * cards ahead of bought ones in the scrolling grid. Opening the board through MainMenuUIController
 * events rebuilds the cards, subscribes to scroll and store events and may center on one pack;
 * closing it unsubscribes and cancels pending timers. A buy click starts a purchase on
 * ContentStoreCoordinator, and its completion or error callbacks hide the loading overlay, mark
 * packs bought, reorder the grid and send analytics.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopUICoordinator : LifecycleHandler
{
	
	[SerializeField]private MainMenuUIController mainMenuUIController = null;
	[SerializeField]private UIScrollView packScrollView = null;
	[SerializeField]private UICenterOnChild centerOnChildPackScrollView = null;
	[SerializeField]private UIGrid packGrid = null;
	[SerializeField]private GameObject shopPackPrefab = null;
	
	/// <summary>
	/// Cached card list, unbought cards first. Null means it is not built yet, and the StorePacks
	/// property rebuilds it on the next read.
	/// </summary>
	private List<LockedPackController> storePacks;
	
	[SerializeField]private ScreenshotViewerController screenshotController = null;
	
	[SerializeField]private GameObject loadingGUI = null;
	
	[SerializeField]private UIWidget purchaseErrorUI = null;
	
	/// <summary>
	/// Card currently centered in the scroll view. OnSelectedPackViewed reports it to analytics,
	/// and it is reset to null when the board opens or closes.
	/// </summary>
	[SerializeField]private LockedPackController currentSelectedPack = null;
	
	[SerializeField]private MissionPackConfigsController missionPackConfigsController = null;
	
	[SerializeField]private GameObject extraMissionHintRoot = null;
	[SerializeField]private UILabel extraMissionHintLabel = null;
	[SerializeField]private string extraMissionHintKey = null;
	/// <summary>
	/// Pack that CenterOnExtraMissioPack centers on. None makes that method return at once.
	/// </summary>
	private MissionPackSet extraMissionPack = MissionPackSet.None;
	
	/// <summary>
	/// Set by the store-initialization callback. Update consumes it only while opened is true, and
	/// each opening resets it to false.
	/// </summary>
	private bool contentRefresh = false;
	
	private bool opened = false;
	/// <summary>
	/// Makes CenterOnExtraMissioPack schedule itself once more, so centering runs 0.2 s and again
	/// 0.4 s after opening.
	/// </summary>
	private bool retryRecenter = false;
	
	/// <summary>
	/// Lazy accessor: a read while the field is null builds every card and fills its prices.
	/// Assigning null destroys the existing card objects immediately before the list is dropped, so
	/// the next read builds fresh cards.
	/// </summary>
	private List<LockedPackController> StorePacks 
	{ 
		get
		{
			if(storePacks == null)
			{
				SetupAllStorePacks();
				SetupPrices();
			}
			return storePacks;
		}
		set
		{ 
			if(value == null)
			{
				ClearStorePacks();
			}
			storePacks = value; 
		}
	}
	
	public UIWidget PurchaseErrorUI
	{
		get { return purchaseErrorUI; } 
	}
	
	/// <summary>
	/// Queried on every read; card setup and price refresh read it several times per card.
	/// </summary>
	private bool IsInternetReachable
	{
		get { return ConnectionUtilities.IsStoreReachable(); }
	}
	
	#region Lifecycle
	
	/// <summary>
	/// Subscribes to board open and close once, and hides the scroll view and loading overlay until
	/// the board is first opened.
	/// </summary>
	public override void OnComponentStarted()
	{
		BeginListeningToUIEvents();
	
		packScrollView.gameObject.SetActive(false);
		loadingGUI.SetActive(false);
	}
	
	/// <summary>
	/// A refresh requested while the board is closed is not applied here, because the next opening
	/// clears contentRefresh first.
	/// </summary>
	public void Update()
	{
		if(opened && contentRefresh)
		{
			RefreshContentUI();
			contentRefresh = false;
		}
	}
	
	public override void OnComponentEnded()
	{
		EndListeningToUIEvents();
	}
	
	#endregion
	
	#region StorePacks
	
	/// <summary>
	/// Walks StorePacksSorting from last to first. An entry active in the remote config as a
	/// mission gets a card, and so does an entry active as a needed bundle; an entry in both lists
	/// gets two cards. lastBoughtIndex tracks where the bought block starts. Example with sorting
	/// [A, B, C] and only B bought: C goes to 0, giving [C] and index 1. B is inserted at 1, giving
	/// [C, B]. A goes to 0, giving [A, C, B] and index 2. Unbought cards thus keep the sorting
	/// order, and bought ones follow them.
	/// </summary>
	private void SetupAllStorePacks()
	{
		storePacks = new List<LockedPackController>();
		
		int lastBoughtIndex = 0;
		
		GameConstants consts = GameConstants.MainConstants;
		BusinessModelConfiguration currentConfig = RemoteConfiguration.MainController.CurrentConfig;

		for(int i = consts.StorePacksSorting.Count - 1; i >= 0; i--)
		{
			MissionPackSet pack = consts.StorePacksSorting[i];
			
			// missionpacks
			
			if(currentConfig.ActiveMissions.Contains(pack))
			{
				SetupStorePackAsMissionPack(pack, ref lastBoughtIndex);
			}
			
			// boundles
			
			if(currentConfig.ActiveBoundles.Contains(pack))
			{
				SetupStorePackAsBundle(pack, ref lastBoughtIndex);
			}
		}
		
	}
	
	/// <summary>
	/// Creates a card from the prefab, fills it through SetupStorePack and inserts it using the
	/// ordering above. It then parents the card to the grid with zero local position and unit
	/// scale; OrderPacks lays the cards out later.
	/// </summary>
	private void SetupStorePackAsMissionPack(MissionPackSet missionPack, ref int lastBoughtIndex)
	{	
		GameObject packGO = Instantiate(shopPackPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		packGO.name = "StorePackUIController";
		
		LockedPackController storePack = packGO.GetComponent<LockedPackController>();
		SetupStorePack(storePack, missionPack, false);
		
		if(storePack.IsBought)
		{
			// Clamping keeps the insertion index within 0..Count, the range List.Insert accepts.
			lastBoughtIndex = Mathf.Clamp(lastBoughtIndex, 0, storePacks.Count);
			storePacks.Insert(lastBoughtIndex, storePack);
		}
		else
		{
			storePacks.Insert(0, storePack);
			lastBoughtIndex = Mathf.Clamp(lastBoughtIndex + 1, 0, storePacks.Count);
		}
		
		storePack.gameObject.transform.parent = packGrid.transform;
		storePack.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		storePack.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	/// <summary>
	/// Works like the mission-pack case, but skips bundles that IsBoundleNeeded rejects and
	/// configures the card with the bundle widgets.
	/// </summary>
	private void SetupStorePackAsBundle(MissionPackSet boundle, ref int lastBoughtIndex)
	{
		if(!IsBoundleNeeded(boundle))
		{
			return;
		}
		
		GameObject packGO = Instantiate(shopPackPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		packGO.name = "BoundleUIController";
		
		LockedPackController storePack = packGO.GetComponent<LockedPackController>();
		SetupStorePack(storePack, boundle, true);
		
		if(storePack.IsBought)
		{
			lastBoughtIndex = Mathf.Clamp(lastBoughtIndex, 0, storePacks.Count);
			storePacks.Insert(lastBoughtIndex, storePack);
		}
		else
		{
			storePacks.Insert(0, storePack);
			lastBoughtIndex = Mathf.Clamp(lastBoughtIndex + 1, 0, storePacks.Count);
		}
		
		storePack.gameObject.transform.parent = packGrid.transform;
		storePack.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		storePack.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		
	}
	
	/// <summary>
	/// A bundle is offered only when its configuration exists, it is not bought, and at least two
	/// of its packs are still unbought. Example: in a bundle of 3 packs with 2 bought, 3 - 2 = 1
	/// pack is left, so this returns false. With 1 bought, 2 are left and it returns true.
	/// </summary>
	private bool IsBoundleNeeded(MissionPackSet boundle)
	{
		StoreBoundleConfigs boundleConfig = MissionPackStatisticsController.MainController.GetBoundleConfigsFromSet(boundle);
		if(boundleConfig == null) return false;
		
		bool bundleBought = IsMissionPackBought(boundle);
		if(bundleBought) return false;
		
		int boughtPacksAcc = 0;
		foreach(MissionPackSet pack in boundleConfig.boundlePacks)
		{			
			if(IsMissionPackBought(pack))
			{
				boughtPacksAcc++;
			}
		}
		
		if(boundleConfig.boundlePacks.Count - boughtPacksAcc <= 1) return false;
		return true;
	}
	
	/// <summary>
	/// Fills a card from the pack's config and store product info, and wires its click events. The
	/// card starts unbought with its purchase controls visible. If the statistics show the pack
	/// bought, it switches to the bought look and skips the buy-click subscription, so a bought
	/// card raises no purchase. Labels take NoInternetLabelColor when the store is not reachable.
	/// </summary>
	private void SetupStorePack(LockedPackController packController, MissionPackSet missionPack, bool isBoundle)
	{
		packController.UIAudioSource = mainMenuUIController.UIAudioSource;
		
		packController.IsBought = false;
		packController.LockedPack = missionPack;
		
		MissionPackConfigs storePackConfig = missionPackConfigsController.GetMissionPackConfigsSetFromSet(missionPack).missionPackConfigs;
		
		packController.PackName.text = LocalizationUtilities.GetLocalizedString(storePackConfig.packNameKey);
		
		packController.StoreDescription1.text = LocalizationUtilities.GetLocalizedString(storePackConfig.storeDescriptionKey1);
		
		// The remote-config suffix is appended to the localization key itself, which selects a
		// variant of the second description text.
		packController.StoreDescription2.text = LocalizationUtilities.GetLocalizedString(storePackConfig.storeDescriptionKey2 + RemoteConfiguration.MainController.CurrentConfig.StoreDescExtraSuffix);
		
		packController.StoreDescription3.text = LocalizationUtilities.GetLocalizedString(storePackConfig.storeDescriptionKey3);
		
		packController.Description.text = LocalizationUtilities.GetLocalizedString(storePackConfig.descriptionKey);
		string priceText = LocalizationUtilities.GetLocalizedString(storePackConfig.priceDescriptionKey);
		
		ContentProductInfo productInfo = ContentUnlockController.MainController.GetProductInfoFromMissionPackSet(missionPack);
		// With no product info, the price placeholder is filled with an empty string, so the label
		// shows only the localized template.
		string formattedPrice = (productInfo == null) ? string.Empty : productInfo.FormattedPrice;
		
		packController.LabelPrice.text = string.Format(priceText, formattedPrice);
		packController.BundleBuyPrice.text = string.Format(priceText, formattedPrice);
		packController.LabelPrice.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
		packController.BundleBuyPrice.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
		packController.ReplayLabel.color = IsInternetReachable ? Color.black : GameConstants.MainConstants.NoInternetLabelColor;
		
		packController.PackSkyline.atlas = storePackConfig.missionPackAtlas;
		packController.PackSkyline.spriteName = storePackConfig.skylineName;
		packController.PackSkyline.color = storePackConfig.skylineColor;
		// Multiplying by this grey scales each color channel to 76 percent. A skyline color of (1,
		// 0.5, 0) gives (0.76, 0.38, 0) for the sliced sprite.
		Color grey = new Color(0.76f, 0.76f, 0.76f, 1);
		packController.PackSkylineSliced.color = storePackConfig.skylineColor * grey;
		packController.PackSkyline.width = storePackConfig.skylineWidth;
		
		packController.BundleDiscount.gameObject.SetActive(isBoundle);
		
		packController.BundleAlert.gameObject.SetActive(isBoundle);
		
		// Runs after the discount widgets are switched on for bundles, so it can switch them off
		// again when no valid discount exists.
		SetupBundleDiscount(packController, missionPack, isBoundle);
		
		packController.BundleBuyPrice.gameObject.SetActive(isBoundle);
		
		packController.LabelPrice.gameObject.SetActive(!isBoundle);
		
		// The Thai widgets are hidden first and shown below only for the Thai locale. That locale
		// splits the price into the template text on the left and the formatted price on the
		// right.
		packController.LabelPriceThaiLeft.gameObject.SetActive(false);
		packController.LabelPriceThaiRight.gameObject.SetActive(false);
		
		packController.BundleBuyPriceThaiLeft.gameObject.SetActive(false);
		packController.BundleBuyPriceThaiRight.gameObject.SetActive(false);
		
		if(LocalizationUtilities.IsThai && !isBoundle)
		{
			packController.LabelPrice.gameObject.SetActive(false);
			
			packController.LabelPriceThaiLeft.gameObject.SetActive(true);
			packController.LabelPriceThaiRight.gameObject.SetActive(true);
			
			packController.LabelPriceThaiLeft.text = string.Format(priceText, string.Empty);
			packController.LabelPriceThaiLeft.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
			
			packController.LabelPriceThaiRight.text = formattedPrice;
			packController.LabelPriceThaiRight.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
			
		}
		else if(LocalizationUtilities.IsThai && isBoundle)
		{
			packController.BundleBuyPrice.gameObject.SetActive(false);
			
			packController.BundleBuyPriceThaiLeft.gameObject.SetActive(true);
			packController.BundleBuyPriceThaiRight.gameObject.SetActive(true);
			
			packController.BundleBuyPriceThaiLeft.text = string.Format(priceText, string.Empty);
			packController.BundleBuyPriceThaiLeft.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
			
			packController.BundleBuyPriceThaiRight.text = formattedPrice;
			packController.BundleBuyPriceThaiRight.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
		}
		
		packController.PackEnvironment.spriteName = storePackConfig.environmentSpriteName;
		
		packController.ReplayImage.mainTexture = storePackConfig.storeReplayImage;

		packController.BuyButton.enabled = true;
		packController.BuyButton.gameObject.SetActive(true);
		packController.BuyContainer.gameObject.SetActive(true);
		
		packController.LabelBought.gameObject.SetActive(false);
		
		packController.PackSkinBought.gameObject.SetActive(false);
		
		// Only this one pack set shows the new-pack marker.
		bool isNew = missionPack == MissionPackSet.Thailand;
		packController.NewPackContainer.SetActive(isNew);
		
		bool showReplay = !isBoundle && KamcordAdaptor.SharedAdaptor.FeaturedVideosEnabled;
		packController.ReplayButton.gameObject.SetActive(showReplay);
		// Every opening destroys the old cards and creates new ones, so these subscriptions attach
		// to fresh instances.
		packController.ScreenshotButtonDidClick += OnScreenshotButtonPressed;
		
		// Purchase state is read from the statistics controller, not from the card, so a rebuilt
		// card reflects the saved state.
		if(IsMissionPackBought(packController.LockedPack))
		{
			packController.IsBought = true;
			packController.BuyButton.enabled = false;
			
			packController.BuyButton.gameObject.SetActive(false);
			
			packController.BuyContainer.gameObject.SetActive(false);
			
			packController.LabelBought.gameObject.SetActive(true);
			
			packController.PackSkinBought.gameObject.SetActive(true);
			
			packController.ReplayButton.gameObject.SetActive(false);
			
			packController.BundleDiscount.gameObject.SetActive(false);
			
			packController.BundleAlert.gameObject.SetActive(false);
			
			packController.NewPackContainer.SetActive(false);
		}
		else
		{
			packController.BuyButtonDidClick += OnBuyButtonPressed;
		}
	}
	
	/// <summary>
	/// Only bundles get a discount. When the store offer is off, or this is not the offer version,
	/// every discount widget is cleared and hidden. Otherwise the prices of the bundle's packs are
	/// summed, with a pack that has no product info adding 0, and compared with the bundle's own
	/// price. Example: three packs at 1.99 sum to 5.97. With a bundle price of 3.99, (5.97 - 3.99)
	/// / 5.97 * 100 = 33.17, which rounds to 33 and shows as "-33%".
	/// </summary>
	private void SetupBundleDiscount(LockedPackController bundleController, MissionPackSet bundlePack, bool isBoundle)
	{
		if(!isBoundle) return;
		
		if(!RemoteConfiguration.MainController.StoreOfferEnabled || !RemoteConfiguration.MainController.IsStoreOfferVersion)
		{
			bundleController.BundleDiscount.text = string.Empty;
			bundleController.BundleDiscountPercentage.text = string.Empty;
			
			bundleController.BundleDiscountLine.gameObject.SetActive(false);
			
			bundleController.BundleDiscount.gameObject.SetActive(false);
			
			bundleController.BundleAlert.gameObject.SetActive(false);
			return;
		}
		
		float packsValue = 0f;
		
		StoreBoundleConfigs boundleConfigs = MissionPackStatisticsController.MainController.GetBoundleConfigsFromSet(bundlePack);
		foreach(MissionPackSet pack in boundleConfigs.boundlePacks)
		{
			ContentProductInfo missionPackProductInfo = ContentUnlockController.MainController.GetProductInfoFromMissionPackSet(pack);
			
			packsValue += (missionPackProductInfo == null) ? 0f: missionPackProductInfo.PriceValue;
		}
		
		ContentProductInfo bundleProductInfo = ContentUnlockController.MainController.GetProductInfoFromMissionPackSet(bundlePack);
		// Missing bundle product info or a zero sum leaves no basis for the division, so either
		// one hides the discount and gives a percentage of 0.
		bool invalidDiscount = bundleProductInfo == null || Mathf.Approximately(packsValue, 0f);
		
		string bundlePriceFormatted = (invalidDiscount) ? string.Empty : GetFormattedPrice(packsValue, bundleProductInfo.FormattedPrice, bundleProductInfo.PriceCurrencySymbol);
		bundleController.BundleDiscount.text = bundlePriceFormatted;

		int percentage = (invalidDiscount) ? 0 : Mathf.RoundToInt(((packsValue - bundleProductInfo.PriceValue) / packsValue) * 100f);
		// A percentage of zero or less leaves the label empty.
		bundleController.BundleDiscountPercentage.text = (percentage > 0) ? string.Format("-{0}%", percentage) : string.Empty;
		
		bundleController.BundleDiscountLine.gameObject.SetActive(!invalidDiscount);
		
		bundleController.BundleDiscount.gameObject.SetActive(!invalidDiscount);
		
		bundleController.BundleAlert.gameObject.SetActive(!invalidDiscount);
	}
	
	/// <summary>
	/// Writes a number in the same style as a store-formatted reference price. It infers the
	/// decimal and group separators from the reference and writes the same count of decimals. It
	/// puts a group separator before every third digit and places the currency symbol on the side
	/// where the reference has it, with a space between.
	/// </summary>
	private string GetFormattedPrice(float price, string formattedPriceRef, string currencySymbol)
	{
		int currencyPos = formattedPriceRef.IndexOf(currencySymbol);
		
		string newDecimalSeparator = string.Empty;
		string newNumberSeparator = string.Empty;
		
		int counter = 0;
		
		// Scans from the right, counting digits until the first '.' or ','. More than two digits
		// after it marks that character as the group separator and the other one as decimal;
		// otherwise it is the decimal separator. Example: "$1,234.99" meets '.' after 2 digits, so
		// '.' is decimal and ',' groups. "1,234" meets ',' after 3 digits, so ',' groups.
		for(int i = formattedPriceRef.Length -1; i >= 0; i--)
		{
			char current = formattedPriceRef[i];
			if(char.IsNumber(current))
			{
				counter++;
			}
			else if(current.Equals('.') || current.Equals(','))
			{
				if(counter > 2)
				{
					newNumberSeparator = current.ToString();
					newDecimalSeparator = (current.Equals('.')) ? "," : ".";
				}
				else
				{
					newDecimalSeparator = current.ToString();
					newNumberSeparator = (current.Equals('.')) ? "," : ".";
				}
				
				break;
			}
		}
		
		// For "$1,234.99" this is 2. For "1,234" the decimal separator '.' does not occur, so it
		// is 0.
		int decimalCount = GetDecimalCount(newDecimalSeparator, formattedPriceRef);
		
		// The "f" format writes a fixed count of decimals in the current culture, and any '.' it
		// produces is then replaced with the inferred decimal separator.
		string priceString = price.ToString("f" + decimalCount);
		if(!string.IsNullOrEmpty(newDecimalSeparator) && decimalCount > 0)
		{
			priceString = priceString.Replace(".", newDecimalSeparator);
		}
		
		// Example: price 2469.98 with 2 decimals gives "2469.98", so currentPos is 4, the
		// separator, and finalString starts as ".98". Walking left, each third digit written gets
		// a group separator in front when another digit precedes it, which yields "2,469.98". With
		// no decimals, the walk starts at the last character and finalString starts empty.
		int currentPos = (decimalCount > 0) ? (priceString.Length - 3) : (priceString.Length - 1);
		int dotCounter = 0;
		
		string finalString = (decimalCount > 0) ? priceString.Substring(currentPos, 3) : string.Empty;
		
		for(int i = currentPos; i >= 0; i--)
		{
			if(char.IsNumber(priceString[i]))
			{
				finalString = string.Format("{0}{1}", priceString[i], finalString);
				
				dotCounter = (dotCounter + 1) % 3;
				
				if(dotCounter == 0)
				{
					if(i > 0 && char.IsNumber(priceString[i-1]))
					{
						finalString = string.Format("{0}{1}", newNumberSeparator, finalString);
					}
				}
			}
		}
		
		// A symbol found after position 0 in the reference goes after the number; otherwise,
		// including when it is absent and IndexOf gives -1, it goes before. The literal "{0}"
		// survives as the placeholder for the next Format call, so "$1,234.99" as reference gives
		// "$ 2,469.98".
		string formatRef = (currencyPos > 0) ? string.Format("{0} {1}", "{0}", currencySymbol) : string.Format("{0} {1}", currencySymbol, "{0}");
		formatRef = string.Format(formatRef, finalString);
		
		return formatRef;
	}
	
	/// <summary>
	/// Counts every digit from the last occurrence of the decimal separator to the end of the
	/// reference, and an empty separator gives 0. A count of three or more becomes 0. For
	/// "1.234,567", the scan takes ',' as group and '.' as decimal, six digits follow the '.', and
	/// the result is 0.
	/// </summary>
	private int GetDecimalCount(string decimalSeparator, string formattedPriceRef)
	{
		int result = 0;
		
		if(!string.IsNullOrEmpty(decimalSeparator))
		{
			int decimalPos = formattedPriceRef.LastIndexOf(decimalSeparator);
			if(decimalPos < 0 || decimalPos >= formattedPriceRef.Length) return 0;
			
			for(int i = decimalPos; i < formattedPriceRef.Length; i++)
			{
				if(char.IsNumber(formattedPriceRef[i]))
				{
					result++;
				}
			}
			
			// Special case for JPY
			if(result >= 3) result = 0;
		}
		
		return result;
	}
	
	/// <summary>
	/// Destroys each card's object at once, so the grid holds no old children while the list is
	/// rebuilt. The StorePacks setter drops the list itself.
	/// </summary>
	private void ClearStorePacks()
	{
		if(storePacks == null) return;
		foreach(LockedPackController pack in storePacks)
		{
			DestroyImmediate(pack.gameObject);
		}
	}
	
	/// <summary>
	/// Linear search of the saved statistics; it returns false when no entry matches the set.
	/// </summary>
	private bool IsMissionPackBought(MissionPackSet missionPackSet)
	{
		foreach(MissionPackStatistics missionPackStatistic in MissionPackStatisticsController.MainController.MissionPacks)
		{
			if(missionPackStatistic.MissionPack.Equals(missionPackSet) && missionPackStatistic.IsBought)
			{
				return true;
			}
		}
	
		return false;
	}
	
	/// <summary>
	/// For a bundle in the constant ActiveBoundlePacks list, marks as bought in the grid each of
	/// its packs whose statistics report not IsBoughtSelf, and returns how many it marked. Packs
	/// without statistics are skipped, and any other pack set returns 0.
	/// </summary>
	private int SetupBoundlePurchases(MissionPackSet boundle)
	{
		bool isActive = GameConstants.MainConstants.ActiveBoundlePacks.Contains(boundle);
		
		if(!isActive)
		{
			return 0;
		}
		
		StoreBoundleConfigs boundleConfig = MissionPackStatisticsController.MainController.GetBoundleConfigsFromSet(boundle);
		int boundlePackCount = 0;
		foreach(MissionPackSet set in boundleConfig.boundlePacks)
		{
			MissionPackStatistics statistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(set);
			
			if(statistics != null && !statistics.IsBoughtSelf)
			{
				SetupMissionPackAsBought(set);
				boundlePackCount++;
			}
		}
		
		return boundlePackCount;
	}
	
	/// <summary>
	/// Marks the first card whose pack matches, and does nothing when no card matches.
	/// </summary>
	public void SetupMissionPackAsBought(MissionPackSet missionPackSet)
	{
		foreach(LockedPackController pack in StorePacks)
		{
			if(pack.LockedPack.Equals(missionPackSet))
			{
				SetupStorePackAsBought(pack);
				return;
			}
		}	
	}
	
	/// <summary>
	/// Moving the card to the end and then reordering places newly bought packs after the rest, as
	/// the build order does. OrderPacks also resets the selection to the first card.
	/// </summary>
	public void SetupStorePackAsBought(LockedPackController storePackController)
	{
		storePackController.IsBought = true;
		storePackController.BuyButton.enabled = false;

		storePackController.BuyButton.gameObject.SetActive(false);
		
		storePackController.BuyContainer.gameObject.SetActive(false);
		
		storePackController.PackSkinBought.gameObject.SetActive(true);
		
		StorePacks.Remove(storePackController);
		StorePacks.Add(storePackController);
		
		OrderPacks();
	}
	
	/// <summary>
	/// The scroll view is deactivated while the cards are re-parented and renamed with their index.
	/// It is reactivated before the grid repositions and the scroll resets. This expects at least
	/// one card, since the first card becomes the selection.
	/// </summary>
	private void OrderPacks()
	{
		packScrollView.gameObject.SetActive(false);
		
		for(int i = 0; i < StorePacks.Count; i++)
		{
			LockedPackController pack = StorePacks[i];
			pack.gameObject.name = i.ToString() + " - StorePackController";
			pack.gameObject.transform.parent = packGrid.transform;
			pack.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			pack.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		packScrollView.gameObject.SetActive(true);
		
		packGrid.Reposition();
		
		packScrollView.ResetPosition();
		
		currentSelectedPack = StorePacks[0];
	}
	
	#endregion
	#region StoreNavigation
	
	/// <summary>
	/// Shows the hint popup with the localized text from extraMissionHintKey.
	/// </summary>
	private void OpenExtraMissionPackPopup(MissionPackSet extraMissionPack)
	{
		string message = LocalizationUtilities.GetLocalizedString(extraMissionHintKey);
		extraMissionHintLabel.text = message;
		extraMissionHintRoot.SetActive(true);
	}
	
	/// <summary>
	/// Setting StorePacks to null destroys the old cards, and OrderPacks, by reading StorePacks,
	/// rebuilds and prices them. Each opening therefore reflects current purchases and config. The
	/// 2 s timer reports the first selected card as viewed.
	/// </summary>
	private void OpenStoreBoard()
	{
		extraMissionHintRoot.SetActive(false);
		
		StorePacks = null;
	
		CancelInvoke("CenterOnExtraMissioPack");
		currentSelectedPack = null;
		extraMissionPack = MissionPackSet.None;
		OrderPacks();
		
		centerOnChildPackScrollView.Recenter();
		
		mainMenuUIController.OpenStoreBoard();
		
		BeginListeningToScrollEvents();
		BeginListeningToStoreEvents();
		
		CancelInvoke("OnSelectedPackViewed");
		Invoke("OnSelectedPackViewed", 2f);
	}
	
	/// <summary>
	/// Does nothing when no card holds the requested pack.
	/// </summary>
	private void CenterMissionPack(MissionPackSet missionPackSet)
	{
		LockedPackController pack = GetMissionPackFromSet(missionPackSet);
		
		if(pack == null)
		{
			return;
		}
		
		centerOnChildPackScrollView.CenterOn(pack.gameObject.transform);
	}
	
	#endregion
	
	/// <summary>
	/// Only prices change here; layout and bought states stay as they are.
	/// </summary>
	private void RefreshContentUI()
	{
		SetupPrices();
	}
	
	#region UIEvents
	
	private void BeginListeningToUIEvents()
	{
		mainMenuUIController.ShopBoardDidOpen += OnShopBoardOpened;
		mainMenuUIController.ShopBoardDidClose += OnShopBoardClosed;
	}
	
	/// <summary>
	/// When some active bundle is still needed, the board opens through the extra-mission path,
	/// centered on that bundle with the popup suppressed. Otherwise it opens plainly.
	/// </summary>
	public void OnShopBoardOpened(MainMenuUIController sender)
	{
		contentRefresh = false;
		
		if(!StoreBoardOpenedOnBundle())
		{
			OpenStoreBoard();
		}

		opened = true;
	}
	
	private bool StoreBoardOpenedOnBundle()
	{
		MissionPackSet boundle = GetBundleMissionPackSet();
		bool isBundle = !boundle.Equals(MissionPackSet.None);
		if(isBundle)
		{
			OnShopBoardOpenedFromExtraMission(boundle, true);
		}
		return isBundle;
	}
	
	/// <summary>
	/// Returns the first bundle, in the remote config's order, that IsBoundleNeeded accepts, or
	/// None.
	/// </summary>
	private MissionPackSet GetBundleMissionPackSet()
	{
		BusinessModelConfiguration currentConfig =RemoteConfiguration.MainController.CurrentConfig;
		foreach(MissionPackSet bundle in currentConfig.ActiveBoundles)
		{
			if(IsBoundleNeeded(bundle))
			{
				return bundle;
			}
		}
		return MissionPackSet.None;
	}
	
	/// <summary>
	/// Opens the board first, because OpenStoreBoard resets extraMissionPack to None. It then
	/// records the pack to center on and schedules centering 0.2 s later, and retryRecenter repeats
	/// it 0.2 s after that.
	/// </summary>
	public void OnShopBoardOpenedFromExtraMission(MissionPackSet extraPack, bool popupDisabled = false)
	{
		contentRefresh = false;
		
		OpenStoreBoard();
		if(!popupDisabled)
		{
			OpenExtraMissionPackPopup(extraPack);
		}
		extraMissionPack = extraPack;
		retryRecenter = true;
		CancelInvoke("CenterOnExtraMissioPack");
		Invoke("CenterOnExtraMissioPack", 0.2f);
		
		opened = true;
	}
	
	/// <summary>
	/// Called by name through Invoke. It returns early when the target is None.
	/// </summary>
	public void CenterOnExtraMissioPack()
	{
		if(extraMissionPack.Equals(MissionPackSet.None))
		{
			return;
		}

		CenterMissionPack(extraMissionPack);
		if(retryRecenter)
		{
			Invoke("CenterOnExtraMissioPack", 0.2f);
			retryRecenter = false;
		}
	}
	
	/// <summary>
	/// Cancels the pending centering and view timers and unsubscribes from scroll and store events.
	/// The cards stay in place until the next opening rebuilds them.
	/// </summary>
	public void OnShopBoardClosed(MainMenuUIController sender)
	{
		contentRefresh = false;
		extraMissionHintRoot.SetActive(false);
	
		CancelInvoke("CenterOnExtraMissioPack");
		CancelInvoke("OnSelectedPackViewed");
		currentSelectedPack = null;
		extraMissionPack = MissionPackSet.None;
		
		EndListeningToScrollEvents();
		EndListeningToStoreEvents();
	
		opened = false;
	}
	

	/// <summary>
	/// Without store reachability the click is ignored before any sound plays. The loading overlay
	/// shown below stays up until ContentStorePurchaseCompleted or
	/// ContentStoreCoordinatorErrorRaised hides it. It is hidden at once when the pack has no
	/// product info.
	/// </summary>
	public void OnBuyButtonPressed(LockedPackController sender)
	{
		if(!IsInternetReachable) return;
	
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, mainMenuUIController.UIAudioSource, false);
		
		if(!ContentStoreCoordinator.SharedCoordinator.IsStoreInitialized ||  ContentStoreCoordinator.SharedCoordinator.PurchaseInProgress
			 || sender == null)
		{
			return;
		}
			
		loadingGUI.SetActive(true);
			
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Store, AnalyticsMinorStoreEventSet.Choose, 
			sender.LockedPack, 0f);
		
		CenterMissionPack(sender.LockedPack);
		
		ContentProductInfo productInfo = ContentUnlockController.MainController.GetProductInfoFromMissionPackSet(sender.LockedPack);
		
		if(productInfo != null)
		{
			ContentStoreCoordinator.SharedCoordinator.Purchase(productInfo);
		}
		else
		{
			loadingGUI.SetActive(false);
		}
	
	}
	
	/// <summary>
	/// Plays the click sound, opens the screenshot viewer and subscribes to its back button; that
	/// handler removes its own subscription.
	/// </summary>
	public void OnScreenshotButtonPressed(LockedPackController controller, string id)
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, mainMenuUIController.UIAudioSource, false);
		
		OnSelectedPackPicViewed();
		
		screenshotController.gameObject.SetActive(true);
		screenshotController.BackButtonPressed += ScreenshotBackButtonPressed;
		screenshotController.ShowScreenshot("http://lorempixel.com/800/600/");
	}
	
	private void OnSelectedPackPicViewed()
	{
		if(currentSelectedPack == null) return;
	}
	
	private void ScreenshotBackButtonPressed(ScreenshotViewerController controller)
	{
		screenshotController.BackButtonPressed -= ScreenshotBackButtonPressed;
		controller.gameObject.SetActive(false);
	}
	

	/// <summary>
	/// Reading StorePacks here builds the cards if the list is null.
	/// </summary>
	private void EndListeningToUIEvents()
	{
		mainMenuUIController.ShopBoardDidOpen -= OnShopBoardOpened;
		mainMenuUIController.ShopBoardDidClose -= OnShopBoardClosed;
		foreach(LockedPackController pack in StorePacks)
		{
			pack.BuyButtonDidClick -= OnBuyButtonPressed;
			pack.ScreenshotButtonDidClick -= OnScreenshotButtonPressed;
		}
	}
	
	#endregion
	
	#region ScrollEvents
	
	private void BeginListeningToScrollEvents()
	{
		centerOnChildPackScrollView.onFinished += OnScrollingFinished;
	}
	
	private void BeginListeningToStoreEvents()
	{
		ContentStoreCoordinator.SharedCoordinator.InitializationCompleted += ContentStoreInitializationCompleted;
		ContentStoreCoordinator.SharedCoordinator.PurchaseCompleted += ContentStorePurchaseCompleted;
		ContentStoreCoordinator.SharedCoordinator.ErrorRaised += ContentStoreCoordinatorErrorRaised; 
	}
	
	
	/// <summary>
	/// Reacts only when the centered object is a card other than the current selection, and
	/// restarts the 2 s view timer. A View event is sent only for a card that stays selected for 2
	/// s without another change.
	/// </summary>
	public void OnScrollingFinished()
	{
		LockedPackController pack = centerOnChildPackScrollView.centeredObject.GetComponent<LockedPackController>();
		if(pack == null || pack.Equals(currentSelectedPack))
		{
			return;
		}
		
		currentSelectedPack = pack;
		
		CancelInvoke("OnSelectedPackViewed");
		Invoke("OnSelectedPackViewed", 2f);
	}
	
	public void OnSelectedPackViewed()
	{
		if(currentSelectedPack == null) return;
		
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Store, AnalyticsMinorStoreEventSet.View, 
			currentSelectedPack.LockedPack, 0f);
	}
	
	#endregion
	
	#region AppStoreSelectors
	
	/// <summary>
	/// Only sets the flag; the price update happens in Update while the board is open.
	/// </summary>
	private void ContentStoreInitializationCompleted(ContentStoreCoordinator coordinator)
	{
		DebugLog.Log("M2 [ShopUICoordinator]: ContentStoreInitializationCompleted");
		contentRefresh = true;
	}
	
	/// <summary>
	/// Refreshes price texts, bundle discounts, label colors and Thai split labels for cards
	/// already built, without building the list when it is null. Bundle status here comes from
	/// GameConstants ActiveBoundlePacks.
	/// </summary>
	private void SetupPrices()
	{
		if(storePacks == null) 
			return;
		
		foreach(LockedPackController controller in storePacks)
		{
			if(controller == null)
			{
				return;
			}
			
			DebugLog.Log("M2 [ShopUICoordinator]: SetupPrices");
			
			MissionPackConfigsSet missionPackConfigSet = missionPackConfigsController.GetMissionPackConfigsSetFromSet(controller.LockedPack);
			ContentProductInfo productInfo = ContentUnlockController.MainController.GetProductInfoFromMissionPackSet(controller.LockedPack);
			
			string priceText = LocalizationUtilities.GetLocalizedString(missionPackConfigSet.missionPackConfigs.priceDescriptionKey);
			string formattedPrice = (productInfo == null) ? string.Empty : productInfo.FormattedPrice;
			
			controller.LabelPrice.text = string.Format(priceText, formattedPrice);
			controller.BundleBuyPrice.text = string.Format(priceText, formattedPrice);
			
			MissionPackSet missionPackSet = controller.LockedPack;
			bool isBoundle = GameConstants.MainConstants.ActiveBoundlePacks.Contains(missionPackSet);
			SetupBundleDiscount(controller, missionPackSet, isBoundle);
			controller.BundleBuyPrice.gameObject.SetActive(isBoundle);
			
			controller.LabelPrice.gameObject.SetActive(!isBoundle);
			
			controller.LabelPrice.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
			controller.BundleBuyPrice.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
			controller.ReplayLabel.color = IsInternetReachable ? Color.black : GameConstants.MainConstants.NoInternetLabelColor;
			
			controller.LabelPriceThaiLeft.gameObject.SetActive(false);
			controller.LabelPriceThaiRight.gameObject.SetActive(false);
			
			controller.BundleBuyPriceThaiLeft.gameObject.SetActive(false);
			controller.BundleBuyPriceThaiRight.gameObject.SetActive(false);
			
			if(LocalizationUtilities.IsThai && !isBoundle)
			{
				controller.LabelPrice.gameObject.SetActive(false);
				
				controller.LabelPriceThaiLeft.gameObject.SetActive(true);
				controller.LabelPriceThaiRight.gameObject.SetActive(true);
				
				controller.LabelPriceThaiLeft.text = string.Format(priceText, string.Empty);
				controller.LabelPriceThaiLeft.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
				
				controller.LabelPriceThaiRight.text = formattedPrice;
				controller.LabelPriceThaiRight.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
			}
			else if(LocalizationUtilities.IsThai && isBoundle)
			{
				controller.BundleBuyPrice.gameObject.SetActive(false);
				
				controller.BundleBuyPriceThaiLeft.gameObject.SetActive(true);
				controller.BundleBuyPriceThaiRight.gameObject.SetActive(true);
				
				controller.BundleBuyPriceThaiLeft.text = string.Format(priceText, string.Empty);
				controller.BundleBuyPriceThaiLeft.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
				
				controller.BundleBuyPriceThaiRight.text = formattedPrice;
				controller.BundleBuyPriceThaiRight.color = IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
			}
			
		}
	}
	
	/// <summary>
	/// The bundle's still-unbought packs are collected before SetupBoundlePurchases marks them
	/// bought; after that, their IsBought would exclude them. Validation goes to
	/// ContentUnlockController first. Only when the statistics then report the pack bought are
	/// cards marked, statistics saved, the grid reordered, analytics sent and the main menu told
	/// which packs opened. Each early exit also hides the loading overlay.
	/// </summary>
	private void ContentStorePurchaseCompleted(ContentStoreCoordinator coordinator, 
		ContentProductInfo productInfo, ContentStoreCoordinator.ValidationResult validationResult)
	{
		DebugLog.Log("M2 [ShopUICoordinator]: ContentStorePurchaseCompleted");
		
		LockedPackController storePackController = GetLockedPackFromProductInfo(productInfo);
		
		if(storePackController == null)
		{
			loadingGUI.SetActive(false);
			return;
		}
		
		// An Invalid result shows the error UI here, whatever the later steps decide.
		ShowPurchaseErrorUI(validationResult);
		
		List<MissionPackSet> missionPackBoundle = new List<MissionPackSet>();
		
		bool bundle = RemoteConfiguration.MainController.CurrentConfig.ActiveBoundles.Contains(storePackController.LockedPack);
		
		if(bundle)
		{
			foreach(StoreBoundleConfigs configs in GameConstants.MainConstants.StoreBoundleConfigs)
			{
				if(configs.boundle.Equals(storePackController.LockedPack))
				{
					foreach (MissionPackSet pack in configs.boundlePacks) 
					{
						foreach(LockedPackController store in StorePacks)
						{
							if(store.LockedPack.Equals(pack) && !store.IsBought)
							{
								missionPackBoundle.Add(pack);
							}
						}
					}
				}
			}
		}
		
		ContentUnlockController.MainController.HandleMissionPackValidation(storePackController.LockedPack, validationResult);
		
		MissionPackStatistics statistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(storePackController.LockedPack);
		
		if(statistics == null || !statistics.IsBought)
		{
			loadingGUI.SetActive(false);
			return;
		}
		
		int purchaseCount = SetupBoundlePurchases(storePackController.LockedPack);
		
		MissionPackStatisticsController.MainController.StoreMissionPacks();
		
		mainMenuUIController.ResetElapsedLandingsToExtraMission();
		
		SetupStorePackAsBought(storePackController);
		
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Store, AnalyticsMinorStoreEventSet.Buy, 
			storePackController.LockedPack, 0f);
		
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.FirstTimeEvent, AnalyticsMinorFirstTimeEventEventSet.BuyScenery, 0f);
		
		AnalyticsController.MainController.NotifyAnalyticBusinessSceneryEvent(storePackController.LockedPack, productInfo.PriceCurrencyCode, productInfo.PriceValue);
		
		GameThriveController.MainController.SendTag(GameThriveTagSet.PurchaseScenery, storePackController.LockedPack);
		
		loadingGUI.SetActive(false);
		
		if(bundle)
		{
			mainMenuUIController.OnMissionPackOpenedExternally(true, purchaseCount, missionPackBoundle);
		}
		else
		{
			List<MissionPackSet> missionPackToShow = new List<MissionPackSet>();
			missionPackToShow.Add(storePackController.LockedPack);
			mainMenuUIController.OnMissionPackOpenedExternally(true, purchaseCount, missionPackToShow);
		}
	}
	
	/// <summary>
	/// Compares each card's product info with the purchased one using Equals, and returns null when
	/// no card matches.
	/// </summary>
	private LockedPackController GetLockedPackFromProductInfo(ContentProductInfo productInfo)
	{
		foreach(LockedPackController pack in StorePacks)
		{
			ContentProductInfo containedProduct = ContentUnlockController.MainController.GetProductInfoFromMissionPackSet(pack.LockedPack);
			
			if(containedProduct != null && containedProduct.Equals(productInfo))
			{
				return pack;
			}
		}
		
		return null;
	}
	
	private LockedPackController GetMissionPackFromSet(MissionPackSet missionPackSet)
	{
		foreach(LockedPackController pack in StorePacks)
		{
			if(pack.LockedPack.Equals(missionPackSet))
			{
				return pack;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Only an Invalid result shows the error panel and sends the PurchaseError analytics event.
	/// </summary>
	private void ShowPurchaseErrorUI(ContentStoreCoordinator.ValidationResult validationResult)
	{
		if(validationResult != ContentStoreCoordinator.ValidationResult.Invalid)
		{
			return;
		}
		
		PurchaseErrorUI.gameObject.SetActive(true);
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.PurchaseError, 0f);
	}
	
	/// <summary>
	/// Returns early when loadingGUI is missing or destroyed, since Unity's null check also covers
	/// destroyed objects. Otherwise it hides the overlay and handles the error like an Invalid
	/// validation.
	/// </summary>
	private void ContentStoreCoordinatorErrorRaised(ContentStoreCoordinator coordinator, string reason)
	{
		if(loadingGUI == null) return;
		
		DebugLog.ForceLog("M2 [ShopUICoordinator]: ContentStoreCoordinatorErrorRaised, reason: " + reason);
		
		loadingGUI.SetActive(false);

		ShowPurchaseErrorUI(ContentStoreCoordinator.ValidationResult.Invalid);
	}
	
	private void EndListeningToScrollEvents()
	{
		centerOnChildPackScrollView.onFinished -= OnScrollingFinished;
	}
	
	/// <summary>
	/// Skips unsubscribing when IsSharedCoordinatorCreated is false, so SharedCoordinator is not
	/// read in that case.
	/// </summary>
	private void EndListeningToStoreEvents()
	{
		if(!ContentStoreCoordinator.IsSharedCoordinatorCreated)
		{
			return;
		}
		
		ContentStoreCoordinator.SharedCoordinator.InitializationCompleted -= ContentStoreInitializationCompleted;
		ContentStoreCoordinator.SharedCoordinator.PurchaseCompleted -= ContentStorePurchaseCompleted;
		ContentStoreCoordinator.SharedCoordinator.ErrorRaised -= ContentStoreCoordinatorErrorRaised; 
	}
	#endregion
	
	#region ExtraMissionHint
	
	/// <summary>
	/// Hides only the hint popup; the board and any pending centering stay as they are.
	/// </summary>
	public void OnExtraMissionHintContinueButtonClicked()
	{
		extraMissionHintRoot.SetActive(false);
	}
	
	#endregion
}
