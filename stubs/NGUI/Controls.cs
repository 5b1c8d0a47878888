// Stand-in for NGUI's controls and layout (UIButton with its On Click, UISlider, UIToggle, UILocalize, UIGrid, UITable, UIScrollView, UIDragScrollView, UICenterOnChild, SpringPanel): they keep their values; nothing scrolls.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    // The button whose click handler is running; whoever presses a button sets it.
    public static UIButton current;

    private bool touchable = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // As NGUI's: a button takes touches while it is enabled and not switched off.
    public bool isEnabled
    {
        get { return enabled && touchable; }
        set { touchable = value; }
    }

    // A touch sends OnClick to the touched object: an enabled button runs its On Click, itself current meanwhile.
    private void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            foreach (EventDelegate clicked in new List<EventDelegate>(onClick)) clicked.Execute();
        }
        finally
        {
            current = null;
        }
    }
}

public class UISlider : MonoBehaviour
{
    public Transform thumb;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private float sliderValue = 1f;

    // Kept in 0..1, snapped to the steps when there are more than one; a change calls onChange.
    public float value
    {
        get { return sliderValue; }
        set
        {
            float previous = sliderValue;
            sliderValue = Mathf.Clamp01(value);
            if (numberOfSteps > 1) sliderValue = System.MathF.Round(sliderValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            if (sliderValue != previous)
                foreach (EventDelegate changed in new List<EventDelegate>(onChange)) changed.Execute();
        }
    }
}

public class UIToggle : MonoBehaviour
{
}

// Writes the localized text of its key into the label beside it when it starts and each time it is enabled again.
public class UILocalize : MonoBehaviour
{
    public string key;
    private bool started;

    private void Start()
    {
        started = true;
        Apply();
    }

    private void OnEnable()
    {
        if (started) Apply();
    }

    private void Apply()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
    }
}

// Lays its active children out in one row, a cell apart, ordered by name.
public class UIGrid : MonoBehaviour
{
    private float cellWidth = 200f;

    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf) children.Add(child);
        }
        children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < children.Count; i++)
        {
            children[i].localPosition = new Vector3(i * cellWidth, 0f, children[i].localPosition.z);
        }
    }
}

public class UITable : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
    // Nothing scrolls in the stand-in, so the view is always at its start.
    public void ResetPosition()
    {
    }
}

public class UIDragScrollView : MonoBehaviour
{
}

public static class SpringPanel
{
    public delegate void OnFinished();
}

// Centering is immediate: the chosen child becomes centeredObject and onFinished is called at once.
public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;
    public GameObject centeredObject;

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        if (onFinished != null) onFinished();
    }

    // Centers on the active child nearest to this object's origin.
    public void Recenter()
    {
        Transform nearest = null;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            if (nearest == null || child.localPosition.magnitude < nearest.localPosition.magnitude) nearest = child;
        }
        if (nearest != null) CenterOn(nearest);
    }
}
