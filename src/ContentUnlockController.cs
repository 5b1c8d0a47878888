using System;
using UnityEngine;

/// <summary>
/// Turns store products into the game's content (mission packs, licenses, landing recharges) and
/// applies validated purchases to the player's statistics. A product's id is the name of its pack
/// or license.
/// </summary>
public class ContentUnlockController : MonoBehaviour
{
	private static ContentUnlockController mainController = null;

	private bool isInitialized = false;

	#region Properties

	public static ContentUnlockController MainController
	{
		get
		{
			if (mainController == null)
			{
				mainController = SingletonUtilities.GetInstance<ContentUnlockController>("Prefabs/", "ContentUnlockController");
			}

			return mainController;
		}
	}

	public bool IsInitialized
	{
		get { return isInitialized; }
	}

	/// <summary>
	/// True while the store has a purchase or restore whose receipt is being validated.
	/// </summary>
	public bool WaitingForValidation
	{
		get { return ContentStoreCoordinator.IsSharedCoordinatorCreated && ContentStoreCoordinator.SharedCoordinator.CurrentRequest != null; }
	}

	/// <summary>
	/// Set once any purchase or restore was found invalid.
	/// </summary>
	public bool AnyValidationErrorRaised { get; private set; }

	#endregion

	public void Initialize()
	{
		isInitialized = true;
	}

	#region Products

	/// <summary>
	/// Null while the store has not listed the product.
	/// </summary>
	public ContentProductInfo GetProductInfoFromMissionPackSet(MissionPackSet missionPack)
	{
		return GetProductInfo(missionPack.ToString());
	}

	public ContentProductInfo GetProductInfoFromLicenseSet(LicenseSet license)
	{
		return GetProductInfo(license.ToString());
	}

	public MissionPackSet GetMissionPackFromProductInfo(ContentProductInfo product)
	{
		if (!Enum.IsDefined(typeof(MissionPackSet), product.ProductId))
		{
			return MissionPackSet.None;
		}
		return (MissionPackSet)Enum.Parse(typeof(MissionPackSet), product.ProductId);
	}

	public LicenseSet GetLicenseFromProductInfo(ContentProductInfo product)
	{
		if (!Enum.IsDefined(typeof(LicenseSet), product.ProductId))
		{
			return LicenseSet.None;
		}
		return (LicenseSet)Enum.Parse(typeof(LicenseSet), product.ProductId);
	}

	private ContentProductInfo GetProductInfo(string productId)
	{
		ContentProductInfo product;
		ContentStoreCoordinator.SharedCoordinator.ProductInfoList.TryGetValue(productId, out product);
		return product;
	}

	#endregion

	#region Validation

	/// <summary>
	/// Only a valid purchase unlocks the pack, as bought, in the pack statistics (saved).
	/// </summary>
	public void HandleMissionPackValidation(MissionPackSet missionPack, ContentStoreCoordinator.ValidationResult validationResult)
	{
		if (!IsValid(validationResult))
		{
			return;
		}

		MissionPackStatisticsController statisticsController = MissionPackStatisticsController.MainController;
		MissionPackStatistics statistics = statisticsController.GetNewOrNotBoughtMissionPack(missionPack);
		statistics.UnlockCategorySelf = UnlockCategory.Unlocked;
		statisticsController.UpdateStatisticsForMissionPack(statistics, missionPack);
	}

	/// <summary>
	/// Only a valid purchase marks the license bought and active; the caller saves the player.
	/// </summary>
	public void HandleLicenseValidation(LicenseSet license, ContentStoreCoordinator.ValidationResult validationResult)
	{
		if (!IsValid(validationResult))
		{
			return;
		}

		PlayerStatistics player = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
		player.LicenseValidationMap[license] = UnlockCategory.Unlocked;
		if (!player.ActiveLicenses.Contains(license))
		{
			player.ActiveLicenses.Add(license);
		}
	}

	/// <summary>
	/// True when the recharge may be given.
	/// </summary>
	public bool HandleRechargeValidation(ContentStoreCoordinator.ValidationResult validationResult)
	{
		return IsValid(validationResult);
	}

	/// <summary>
	/// A receipt settled on a later start: a valid pack or license is unlocked and saved; a
	/// recharge has no pack left to fill.
	/// </summary>
	public void HandleReceiptValidation(ContentProductInfo product, ContentStoreCoordinator.ValidationResult validationResult)
	{
		LicenseSet license = GetLicenseFromProductInfo(product);
		MissionPackSet missionPack = GetMissionPackFromProductInfo(product);
		if (license != LicenseSet.None)
		{
			HandleLicenseValidation(license, validationResult);
			PlayerStatisticsController.MainController.UpdateStatisticsForPlayer(PlayerStatisticsController.MainController.GetPlayerStatistics(0), 0);
		}
		else if (missionPack != MissionPackSet.None)
		{
			HandleMissionPackValidation(missionPack, validationResult);
		}
		else
		{
			HandleRechargeValidation(validationResult);
		}
	}

	private bool IsValid(ContentStoreCoordinator.ValidationResult validationResult)
	{
		if (validationResult == ContentStoreCoordinator.ValidationResult.Invalid)
		{
			AnyValidationErrorRaised = true;
		}
		return validationResult == ContentStoreCoordinator.ValidationResult.Valid;
	}

	#endregion
}
