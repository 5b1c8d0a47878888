/*
 * Sets an airplane material's main texture from a list and returns the index it used, or -1 when
 * nothing is configured.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AirplaneTextureRandomizer : MonoBehaviour
{
	public int SetupRandomTexture(int serializedIndex)
	{
		if (textures == null || textures.Count == 0 || airplaneMaterial == null)
		{
			return -1;
		}
		if (serializedIndex < 0 || serializedIndex >= textures.Count)
		{
			// Integer Range excludes the maximum, so with 3 textures the pick is 0, 1 or 2.
			serializedIndex = UnityEngine.Random.Range(0, textures.Count);
		}
		airplaneMaterial.mainTexture = textures[serializedIndex];
		return serializedIndex;
	}

	[SerializeField]
	private Material airplaneMaterial;

	[SerializeField]
	private List<Texture> textures;
}
