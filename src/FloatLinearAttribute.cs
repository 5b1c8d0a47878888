/*
 * Float LinearAttribute in which offsets add and factors multiply, so base 10, offset 2 and factor
 * 1.5 give 18.
 */
using UnityEngine; 
 
[System.Serializable] 
public class FloatLinearAttribute : LinearAttribute<float> { 
    #region implemented abstract members of LinearAttribute 
	
    public override float Sum (float a, float b) { 
        return a + b; 
    } 
	
    public override float Multiply (float a, float b) { 
        return a * b; 
    } 
	
    #endregion 
} 
