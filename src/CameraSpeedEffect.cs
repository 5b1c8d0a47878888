/*
 * Pushes the transform out along the parent-space z axis by movementOffset over firstDuration,
 * then moves it back to its start over secondDuration. StartBehaviour records the start position
 * and direction. After that, the owner must call UpdateBehaviour each frame. UpdateBehaviour runs
 * a two-phase sequence tracked by firstStep and secondStep and calls EndBehaviour when both phases
 * are done. EndBehaviour clears all state and also runs on OnEnable.
 */
using UnityEngine;

public class CameraSpeedEffect : MonoBehaviour
{
    [SerializeField]
    private float movementOffset;

    [SerializeField]
    private float firstDuration;
    [SerializeField]
    private float secondDuration;

	Vector3 direction = Vector3.zero;
    Vector3 defaultPosition = Vector3.zero;
    Vector3 lastPosition = Vector3.zero;

    private  bool behaviourStarted;
    private float elapsedDuration;

	private  bool firstStep = false;
	private  bool secondStep = false;

    public float MovementOffset
    {
        get { return movementOffset; }
    }

    public float FirstDuration
    {
        get { return firstDuration; }
    }

    public float SecondDuration
    {
        get { return secondDuration; }
    }

    public bool BehaviourStarted
    {
		get { return behaviourStarted; }
	}

    /// <summary>
    /// Clears a run left over from before a disable. The position is not restored, so an
    /// interrupted effect leaves the transform where it stopped.
    /// </summary>
    public void OnEnable()
    {
        EndBehaviour();
    }

    public void StartBehaviour(bool playForward)
    {
        // Ignored while a run is active, so repeated calls neither restart the effect nor change
        // its direction.
        if (behaviourStarted) 
        {
            return;
        }
        behaviourStarted = true;

        elapsedDuration = 0;

		firstStep = false;
		secondStep  = false;

		direction = (playForward ? gameObject.transform.forward : -gameObject.transform.forward);
		// Direction is in localPosition space: plus or minus z of the parent, independent of the
		// object's own rotation.
		direction = (playForward ? Vector3.forward : -Vector3.forward);

        defaultPosition = transform.localPosition;
        lastPosition = transform.localPosition;
	}

    public void UpdateBehaviour()
    {
        if (!behaviourStarted) 
        {
            return;
        }

		// Both phases can run in one call. When the first phase completes, elapsedDuration is 0,
		// so the second phase starts at ratio 0 and holds the peak.
		if (!firstStep) 
        {
			MoveFirstStep();
		}

		if (firstStep && !secondStep) 
        {
			MoveSecondStep();
		}

		// When the second phase finishes in this call, the state is cleared straight away and time
		// is not advanced.
		if (firstStep &&  secondStep)
        {
			EndBehaviour();
			return;
		}
        // Time is added after moving, so the first call uses ratio 0 and leaves the transform at
        // its start.
        elapsedDuration += Time.deltaTime;
  	}

	private void MoveFirstStep()
    {
		// A zero duration counts as already complete, since Clamp01 does not remove NaN; otherwise
		// Clamp01 keeps the ratio within 0 to 1.
		float elapsedRatio = firstDuration > 0f ? Mathf.Clamp01(elapsedDuration / firstDuration) : 1.0f;

		// Example: offset 2 and firstDuration 0.5 at 0.25 s elapsed gives a ratio of 0.5, so the
		// transform moves 1 unit.
		float distanceToCover = Mathf.Lerp(0.0f, movementOffset, elapsedRatio);
		Vector3 offsetFromOriginalPosition = distanceToCover * direction;

		transform.localPosition = defaultPosition + offsetFromOriginalPosition;

		// Clamp01 pins any overshoot to exactly 1, so this check fires on the first frame past the
		// duration.
		if (Mathf.Approximately(elapsedRatio, 1.0f))
        {
			firstStep = true;

			elapsedDuration = 0;

            // Stores the peak position as the starting point of the return phase.
            lastPosition = transform.localPosition;
		}
	}
    
	private void MoveSecondStep()
    {
		float elapsedRatio = secondDuration > 0f ? Mathf.Clamp01(elapsedDuration / secondDuration) : 1.0f;

        // Linear return from the peak. Halfway through secondDuration, the transform is midway
        // between the peak and the start.
        transform.localPosition = Vector3.Lerp(lastPosition, defaultPosition, elapsedRatio);

		if (Mathf.Approximately(elapsedRatio, 1.0f))
        {
			secondStep = true;

			elapsedDuration = 0;

            transform.localPosition = defaultPosition;
		}
	}

    private void EndBehaviour()
    {
        behaviourStarted = false;
        elapsedDuration = 0;

        firstStep = false;
        secondStep = false;

        direction = Vector3.zero;
        defaultPosition = Vector3.zero;
        lastPosition = Vector3.zero;
    }
}
