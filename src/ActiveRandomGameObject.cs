/*
 * Each time the component is enabled, it activates one object picked at random from the serialized
 * list. An empty list does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveRandomGameObject : MonoBehaviour 
{
	[SerializeField]
	private List<GameObject> gameObjects;
	
	public void OnEnable()
	{
		ActiveRandom();
	}

	public void ActiveRandom()
	{
		if (gameObjects.Count <= 0)
		{
			return;
		}

		var targetIndex = Random.Range(0, gameObjects.Count);

		gameObjects[targetIndex].SetActive(true);
	}
}
