/*
 * Jitters the target's local position randomly each frame while enabled, and restores the position
 * captured on enable once disabled.
 */
using UnityEngine;

public class ShakeTransform : MonoBehaviour
{
	[SerializeField] private Transform target;
	private Vector3 originalPosition;

	public Transform Target { get { return target ?? (target = gameObject.transform); } }

	void OnEnable()
	{
		originalPosition = Target.localPosition;
	}

	void OnDisable()
	{
		Target.localPosition = originalPosition;
	}

	void Update()
	{
		// Integer Range excludes 10, giving offsets 0 to 9; z is set to 0.
		Target.localPosition = new Vector3(
			originalPosition.x + UnityEngine.Random.Range(0, 10),
			originalPosition.y + UnityEngine.Random.Range(0, 10));
	}
}
