/*
 * Moves a target transform along an ordered chain of CurvePath segments and reports progress
 * through SendMessage. While playing, UpdatePath places the target on the current segment by
 * elapsed time. When that time reaches the segment's Duration, it sends a step-over message with
 * the finished index and moves on to the next segment. After the last segment it resets to the
 * first segment in a stopped state and sends the finish message. OnEnable always resets, then
 * starts playing if playOnAwake is set.
 */
using System.Collections.Generic;

using UnityEngine;

public class CurvePathController : MonoBehaviour
{
    [SerializeField]
    private List<CurvePath> paths;
    [SerializeField]
    private Transform target;
    [SerializeField]
    private bool playOnAwake;

    private int currentPath;
    private float elapsedPathTime;
    private bool play;

    [SerializeField]
    private GameObject notifyTarget;
    [SerializeField]
    private string notifyStepOverMethodName;
    [SerializeField]
    private string notifyFinishMethodName;
    
    private Transform Target
    {
        get
        {
            // With none assigned, this object's own transform is used and cached.
            if (target == null)
            {
                target = transform;
            }
            return target;
        }
    }

    private CurvePath Path
    {
        get
        {
            return paths[currentPath];
        }
    }

    public float Duration
    {
        get
        {
            float duration = 0f;
            foreach (CurvePath path in paths)
            {
                duration += path.Duration;
            }
            return duration;
        }
    }

    #region Monobehaviours

    public void OnEnable()
    {
        Reset();

        if (playOnAwake)
        {
            Play();
        }
    }

    public void Update()
    {
        if (!play || paths.Count <= 0)
        {
            return;
        }

        UpdatePath();
    }

    #endregion

    public void Reset()
    {
        currentPath = 0;
        elapsedPathTime = 0f;
        play = false;
    }

    public void Play()
    {
        play = true;
    }

    private void UpdatePath()
    {
        // The frame that crosses a segment's end only switches segments and does not move the
        // target. The last sampled position is therefore taken just before Duration, not exactly
        // at the segment's end point.
        if (elapsedPathTime >= Path.Duration)
        {
            NotifyStepOver(currentPath);

                currentPath++;
            elapsedPathTime = 0f;

            if (currentPath >= paths.Count)
            {
                Reset();
                NotifyFinish();
            }

            return;
        }

        Target.position = Path.CalcolatePositionByTime(elapsedPathTime);
        elapsedPathTime += Time.deltaTime;
    }

    private void NotifyFinish()
    {
        if (notifyTarget == null || string.IsNullOrEmpty(notifyFinishMethodName))
        {
            return;
        }

        notifyTarget.SendMessage(notifyFinishMethodName, SendMessageOptions.DontRequireReceiver);
    }

    private void NotifyStepOver(int step)
    {
        if (notifyTarget == null || string.IsNullOrEmpty(notifyStepOverMethodName))
        {
            return;
        }

        notifyTarget.SendMessage(notifyStepOverMethodName, step, SendMessageOptions.DontRequireReceiver);
    }
}
