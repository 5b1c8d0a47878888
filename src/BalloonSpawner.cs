/*
 * Shows speech balloons from pre-placed pools, giving each one a random balloon object of the
 * requested category, a random unused localization key and a random free container slot.
 * SpawnBalloon caps how many balloons are shown by how many balloon widths fit the screen. It
 * reserves a container and subscribes to the balloon's WillSleep event, so OnBalloonWillSleep can
 * later free the slot and drop the balloon from the spawned list. Each spawn takes one key out of
 * the matching available list, and that list is refilled from its serialized source once empty, so
 * keys don't repeat within a cycle. ResetBalloons restores the depth counter, the slots and the
 * key lists, and hidden balloons are parked at y = 100000 instead of being deactivated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BalloonSpawner : MonoBehaviour 
{
	[SerializeField]
    private List<BalloonController> genericBalloons;
	[SerializeField]
    private List<BalloonController> unhappyBalloons;
	[SerializeField]
    private List<BalloonController> angryBalloons;
	[SerializeField]
    private List<BalloonController> savedBalloons;
	[SerializeField]
    private List<BalloonController> disasterBalloons;
	
	[SerializeField]
    private List<string> disasterLocalizationKeys;
    /// <summary>
    /// Working copies that the spawn methods consume one key at a time; these stay null until first
    /// read through their property, and the same holds for the other four available lists.
    /// </summary>
    private List<string> availableDisasterLocalizationKeys;
	[SerializeField]
    private List<string> savedLocalizationKeys;
    private List<string> availableSavedLocalizationKeys;
	[SerializeField]
    private List<string> angryLocalizationKeys;
    private List<string> availableAngryLocalizationKeys;
	[SerializeField]
    private List<string> unhappyLocalizationKeys;
    private List<string> availableUnhappyLocalizationKeys;
	[SerializeField]
    private List<string> genericLocalizationKeys;
    private List<string> availableGenericLocalizationKeys;
	
	/// <summary>
	/// A Casual spawn picks one entry uniformly, so listing a category twice doubles its odds.
	/// </summary>
	[SerializeField]
    private List<BalloonCasualCategorySet> casualCategories;
	
	/// <summary>
	/// Balloons currently shown; used both for the count cap and to stop one balloon object being
	/// picked twice; ResetBalloons sets it to null and the property rebuilds it.
	/// </summary>
	private List<BalloonController> spawnedBalloons;
	
	[SerializeField]
	private List<BalloonContainerConfigs> balloonContainersMax;
	[SerializeField]
	private List<BalloonContainerConfigs> balloonContainersMin;
	[SerializeField]
	private Transform balloonsRoot;
	
	[SerializeField]
	private float balloonWidth;
	[SerializeField]
	private UIRoot uiRoot;

	/// <summary>
	/// Upper bound on balloons shown at once, and the threshold that chooses between the two
	/// container sets.
	/// </summary>
	private int maxBalloonsInMaxWidth = 4;

	/// <summary>
	/// Each spawn advances this by 3, so a later balloon draws above earlier ones.
	/// </summary>
	private int uiDepth = 12000;
	
	public List<String> AvailableDisasterLocalizationKeys
	{
		// Refills with a fresh copy whenever the list is null or empty, so taking the last key
		// makes the next read start a new full cycle. If the serialized list is empty, an empty
		// list comes back and the spawn methods return null.
		get
		{
			if(this.availableDisasterLocalizationKeys == null || this.availableDisasterLocalizationKeys.Count == 0)
			{
				this.availableDisasterLocalizationKeys = new List<string>(this.disasterLocalizationKeys);
			}
			return this.availableDisasterLocalizationKeys;
		}
	}
	
	public List<String> AvailableSavedLocalizationKeys
	{
		get
		{
			if(this.availableSavedLocalizationKeys == null || this.availableSavedLocalizationKeys.Count == 0)
			{
				this.availableSavedLocalizationKeys = new List<string>(this.savedLocalizationKeys);
			}
			return this.availableSavedLocalizationKeys;
		}
	}
	
	public List<String> AvailableAngryLocalizationKeys
	{
		get
		{
			if(this.availableAngryLocalizationKeys == null || this.availableAngryLocalizationKeys.Count == 0)
			{
				this.availableAngryLocalizationKeys = new List<string>(this.angryLocalizationKeys);
			}
			return this.availableAngryLocalizationKeys;
		}
	}
	
	public List<String> AvailableUnhappyLocalizationKeys
	{
		get
		{
			if(this.availableUnhappyLocalizationKeys == null || this.availableUnhappyLocalizationKeys.Count == 0)
			{
				this.availableUnhappyLocalizationKeys = new List<string>(this.unhappyLocalizationKeys);
			}
			return this.availableUnhappyLocalizationKeys;
		}
	}
	
	public List<String> AvailableGenericLocalizationKeys
	{
		get
		{
			if(this.availableGenericLocalizationKeys == null || this.availableGenericLocalizationKeys.Count == 0)
			{
				this.availableGenericLocalizationKeys = new List<string>(this.genericLocalizationKeys);
			}
			return this.availableGenericLocalizationKeys;
		}
	}
	
	public List<BalloonController> SpawnedBalloons
	{
		get{
			if(this.spawnedBalloons == null)
			{
				this.spawnedBalloons = new List<BalloonController>();
			}
			return this.spawnedBalloons;
		}
	}

	/// <summary>
	/// Converts the screen aspect into the UI root's virtual width. For example, manualHeight 720
	/// on a 1920x1080 screen gives round(720 * 1.778) = 1280, and with balloonWidth 300 that is
	/// 1280 / 300 = 4.27, which rounds to 4 and is clamped to [0, 4].
	/// </summary>
	private int MaxSpawnableBalloons
	{
		get
		{
			float aspectRatio = (float) Screen.width / (float) Screen.height;
			int manualHeight = this.uiRoot.manualHeight;
			int maximumBalloonRootWidth = Mathf.RoundToInt(manualHeight * aspectRatio);
			int maxBalloonDisplayable = Mathf.RoundToInt(maximumBalloonRootWidth / this.balloonWidth);

			int result = Mathf.Clamp(maxBalloonDisplayable, 0, this.maxBalloonsInMaxWidth);

			return result;
		}
	}
	
	
	/// <summary>
	/// Unsubscribes each balloon before the list is dropped, so a balloon from the previous round
	/// can no longer free a slot or edit the new list.
	/// </summary>
	public void ResetBalloons()
	{
		this.uiDepth = 12000;
		
		foreach(BalloonController balloon in this.SpawnedBalloons)
		{
			balloon.ResetBehaviour();
			balloon.WillSleep -= new Action<BalloonController>(this.OnBalloonWillSleep);
			balloon.gameObject.transform.position = new Vector3(0, 100000, 0);
		}
		
		// Setting this to null rather than clearing it lets SpawnedBalloons create a new list on
		// its next read.
		this.spawnedBalloons = null;
		
		foreach(BalloonContainerConfigs config in this.balloonContainersMax)
		{
			config.isInUse = false;
		}
		
		foreach(BalloonContainerConfigs config in this.balloonContainersMin)
		{
			config.isInUse = false;
		}
		
		// Nulling the pools makes each property refill from the full serialized list on its next
		// read.
		this.ResetAvailableLocalizationKeys();
	}
	
	private void ResetAvailableLocalizationKeys()
	{
		this.availableAngryLocalizationKeys = null;
		this.availableDisasterLocalizationKeys = null;
		this.availableGenericLocalizationKeys = null;
		this.availableSavedLocalizationKeys = null;
		this.availableUnhappyLocalizationKeys = null;
	}
	
	/// <summary>
	/// The count cap and the free-container check run before any key is taken, so a full screen
	/// uses up no keys. The category method does remove a key before SpawnRandomBalloon looks for a
	/// free balloon, so a null result there still uses that key.
	/// </summary>
	public void SpawnBalloon(BalloonCategorySet balloonCategory)
	{
		int maxSpawnableBalloons = this.MaxSpawnableBalloons;
		if(this.SpawnedBalloons.Count >= maxSpawnableBalloons)
		{
			return;
		}

		// The container is marked in use only after a balloon is found; until then it stays free.
		BalloonContainerConfigs containerConfig = this.GetRandomContainerConfig(maxSpawnableBalloons);
		if(containerConfig == null)
		{
			return;
		}
				
		BalloonController balloon = null;
		
		if(balloonCategory.Equals(BalloonCategorySet.Saved))
		{
			balloon = this.SpawnSavedBalloon();		
		}
		else if(balloonCategory.Equals(BalloonCategorySet.Disaster))
		{
			balloon = this.SpawnDisasterBalloon();
		}
		else if(balloonCategory.Equals(BalloonCategorySet.Casual))
		{
			balloon = this.SpawnCasualBalloon();
		}
		
		// A balloon that is already showing is not subscribed or added a second time, and its
		// container stays free.
		if(balloon != null && !balloon.IsShowing)
		{
			// Paired with the unsubscribe in OnBalloonWillSleep and ResetBalloons.
			balloon.WillSleep += this.OnBalloonWillSleep;
			balloon.BalloonContainerConfig = containerConfig;
			containerConfig.isInUse = true;
			balloon.Show();
			this.SpawnedBalloons.Add(balloon);
		}
	}
	
	/// <summary>
	/// Any category value other than the three handled here returns null.
	/// </summary>
	private BalloonController SpawnCasualBalloon()
	{
		if(this.casualCategories.Count <= 0)
		{
			return null;
		}
		
		int randomCategoryIndex = UnityEngine.Random.Range(0, this.casualCategories.Count);
		BalloonCasualCategorySet casualCategory = this.casualCategories[randomCategoryIndex];

		if(casualCategory.Equals(BalloonCasualCategorySet.Generic))
		{
			return this.SpawnGenericBalloon();				
		}
		if(casualCategory.Equals(BalloonCasualCategorySet.Unhappy))
		{
			return this.SpawnUnhappyBalloon();				
		}
		if(casualCategory.Equals(BalloonCasualCategorySet.Angry))
		{
			return this.SpawnAngryBalloon();				
		}
		
		return null;
	}
	
	/// <summary>
	/// Every read of the property after the first check returns the same non-empty list, so the
	/// count, the index and the removal all act on one list. Unhappy, Angry, Saved and Disaster
	/// follow the same pattern.
	/// </summary>
	private BalloonController SpawnGenericBalloon()
	{
		if(this.AvailableGenericLocalizationKeys.Count <= 0 || this.genericBalloons.Count <= 0)
		{
			return null;
		}
		
		int randomKeyIndex = UnityEngine.Random.Range(0, this.AvailableGenericLocalizationKeys.Count);
		string chosenKey = this.AvailableGenericLocalizationKeys[randomKeyIndex];
		this.AvailableGenericLocalizationKeys.RemoveAt(randomKeyIndex);
		
		return this.SpawnRandomBalloon(this.genericBalloons, chosenKey);
	}
	
	private BalloonController SpawnUnhappyBalloon()
	{
		if(this.AvailableUnhappyLocalizationKeys.Count <= 0 || this.unhappyBalloons.Count <= 0)
		{
			return null;
		}
		
		int randomKeyIndex = UnityEngine.Random.Range(0, this.AvailableUnhappyLocalizationKeys.Count);
		string chosenKey = this.AvailableUnhappyLocalizationKeys[randomKeyIndex];
		this.AvailableUnhappyLocalizationKeys.RemoveAt(randomKeyIndex);
		
		return this.SpawnRandomBalloon(this.unhappyBalloons, chosenKey);
	}
	
	private BalloonController SpawnAngryBalloon()
	{
		if(this.AvailableAngryLocalizationKeys.Count <= 0 || this.angryBalloons.Count <= 0)
		{
			return null;
		}
		
		int randomKeyIndex = UnityEngine.Random.Range(0, this.AvailableAngryLocalizationKeys.Count);
		string chosenKey = this.AvailableAngryLocalizationKeys[randomKeyIndex];
		this.AvailableAngryLocalizationKeys.RemoveAt(randomKeyIndex);
		
		return this.SpawnRandomBalloon(this.angryBalloons, chosenKey);
	}
	
	private BalloonController SpawnSavedBalloon()
	{
		if(this.AvailableSavedLocalizationKeys.Count <= 0 || this.savedBalloons.Count <= 0)
		{
			return null;
		}
		
		int randomKeyIndex = UnityEngine.Random.Range(0, this.AvailableSavedLocalizationKeys.Count);
		string chosenKey = this.AvailableSavedLocalizationKeys[randomKeyIndex];
		this.AvailableSavedLocalizationKeys.RemoveAt(randomKeyIndex);
		
		return this.SpawnRandomBalloon(this.savedBalloons, chosenKey);
	}
	
	private BalloonController SpawnDisasterBalloon()
	{
		if(this.AvailableDisasterLocalizationKeys.Count <= 0 || this.disasterBalloons.Count <= 0)
		{
			return null;
		}

		int randomKeyIndex = UnityEngine.Random.Range(0, this.AvailableDisasterLocalizationKeys.Count);
		string chosenKey = this.AvailableDisasterLocalizationKeys[randomKeyIndex];
		this.AvailableDisasterLocalizationKeys.RemoveAt(randomKeyIndex);
		
		return this.SpawnRandomBalloon(this.disasterBalloons, chosenKey);
	}
	
	/// <summary>
	/// Balloons already in SpawnedBalloons are filtered out so one object isn't shown twice. Depths
	/// come from the shared counter: starting at 12000, the sprite gets 12001, the label 12002 and
	/// the emoticons 12003, and the next spawn uses 12004 to 12006.
	/// </summary>
	private BalloonController SpawnRandomBalloon(List<BalloonController> balloons, string localizationKey)
	{		
		List<BalloonController> availableBalloons = new List<BalloonController>();
		
		foreach(BalloonController balloon in balloons)
		{
			if(!this.SpawnedBalloons.Contains(balloon))
			{
				availableBalloons.Add(balloon);
			}
		}
		
		if(availableBalloons.Count <= 0)
		{
			return null;
		}

		int randomBalloonIndex = UnityEngine.Random.Range(0, availableBalloons.Count);
		BalloonController chosenBalloon = availableBalloons[randomBalloonIndex];
		
		// Parked offscreen before Show; the container config assigned later sets where it ends up.
		chosenBalloon.transform.localPosition = new Vector3(0, 100000, 0);
		chosenBalloon.UISpriteWriter.Localization = localizationKey;
		chosenBalloon.BalloonSprite.depth = this.uiDepth += 1;
		chosenBalloon.TextLabel.depth = this.uiDepth += 1;
		chosenBalloon.UISpriteWriter.SetupEmoticonSpritesDepth(this.uiDepth += 1);

		return chosenBalloon;
	}
	
	/// <summary>
	/// For example, maxBalloons 3 is below 4 and selects the Min set, while 4 selects the Max set.
	/// Returns null when every slot in the chosen set is in use.
	/// </summary>
	private BalloonContainerConfigs GetRandomContainerConfig(int maxBalloons)
	{
		List<BalloonContainerConfigs> containerSet = (maxBalloons < this.maxBalloonsInMaxWidth) ? this.balloonContainersMin : this.balloonContainersMax;

		List<BalloonContainerConfigs> availableContainerConfigs = new List<BalloonContainerConfigs>();
		
		foreach(BalloonContainerConfigs container in containerSet)
		{
			if(!container.isInUse)
			{
				availableContainerConfigs.Add(container);
			}
		}
		
		if(availableContainerConfigs.Count <= 0)
		{
			return null;
		}

		int randomContainerConfigsIndex = UnityEngine.Random.Range(0, availableContainerConfigs.Count);
		
		return availableContainerConfigs[randomContainerConfigsIndex];
	}
	
	/// <summary>
	/// Frees the balloon's container and removes it from the spawned list, which opens room for the
	/// next SpawnBalloon under the count cap.
	/// </summary>
	public void OnBalloonWillSleep(BalloonController sender)
	{
		sender.WillSleep -= this.OnBalloonWillSleep;
		sender.BalloonContainerConfig.isInUse = false;
		sender.transform.localPosition = new Vector3(0, 100000, 0);
		if(this.SpawnedBalloons.Contains(sender))
		{
			this.SpawnedBalloons.Remove(sender);
		}
	}
}

/// <summary>
/// isInUse is set by the spawner when a balloon takes the slot, and cleared when that balloon
/// sleeps or on ResetBalloons.
/// </summary>
[Serializable]
public class BalloonContainerConfigs
{
	public UIWidget container;
	public bool isInUse;
}
