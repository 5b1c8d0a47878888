/*
 * Stores an integer index on a GameObject; mission slots write it.
 */
using UnityEngine;

public class MissionUIIndex : MonoBehaviour
{

    [SerializeField]
    private int index;

    public int Index
    {
        get { return this.index; }
        set { this.index = value; }
    }
}
