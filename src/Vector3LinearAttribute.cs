/*
 * Vector3 LinearAttribute in which offsets add per component and factors scale per component, so
 * (1,2,3) with factor (2,0,1) gives (2,0,3).
 */
using UnityEngine; 

[System.Serializable] 
public class Vector3LinearAttribute : LinearAttribute<Vector3> { 
    #region implemented abstract members of LinearAttribute 

    public override Vector3 Sum (Vector3 a, Vector3 b) { 
        return a + b; 
    } 

    public override Vector3 Multiply (Vector3 a, Vector3 b) {
        return Vector3.Scale(a, b); 
    } 

    #endregion 
} 
