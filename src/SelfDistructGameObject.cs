using UnityEngine;

/// <summary>
/// Destroys its object a delay after it is enabled (left disabled until then).
/// </summary>
public class SelfDistructGameObject : MonoBehaviour
{
	[SerializeField]
	private float delay = 1f;

	private void OnEnable()
	{
		Invoke("DestroyGameObject", delay);
	}

	private void OnDisable()
	{
		CancelInvoke("DestroyGameObject");
	}

	private void DestroyGameObject()
	{
		Destroy(gameObject);
	}
}
