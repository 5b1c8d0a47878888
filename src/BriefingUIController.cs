/*
 * Switches the briefing between loading, in-game and end-game views by toggling two root objects;
 * the loading view hides both.
 */
using UnityEngine;

public class BriefingUIController : MonoBehaviour 
{
	[SerializeField]
	private GameObject endgameUIRoot;
	[SerializeField]
	private GameObject ingameUIRoot;
	
	public GameObject IngameUIRoot
	{
		get
		{
			return this.ingameUIRoot;
		}
	}
	
	public void SetupLoadingUI()
	{
		this.endgameUIRoot.SetActive(false);
		this.ingameUIRoot.SetActive(false);
	}
	
	public void SetupEndGameUI()
	{
		this.endgameUIRoot.SetActive(true);
		this.ingameUIRoot.SetActive(false);
	}
	
	public void SetupInGameUI()
	{
		this.endgameUIRoot.SetActive(false);
		this.ingameUIRoot.SetActive(true);
	}
}
