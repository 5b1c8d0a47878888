/*
 * Holds a list of positions, created empty on first access so callers never receive null.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlidepathSection
{
    #region Voided Properties

    /// <summary>
    /// Gets the positions.
    /// </summary>
    /// <value>The positions.</value>
    public List<Vector3> Positions
    {
        get
        {
            if (positions == null)
            {
                positions = new List<Vector3>();
            }

            return positions;
        }
    }

    private List<Vector3> positions;

    #endregion
}
