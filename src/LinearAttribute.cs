using UnityEngine; 
using System.Collections.Generic; 
 
/// <summary>
/// A base value combined with named offsets and factors. The result is (base + all offsets) × all
/// factors. For example, base 10, offsets 2 and 3, factor 2 give 30.
/// </summary>
[System.Serializable] 
public abstract class LinearAttribute<AttributeType> { 
 
    public abstract AttributeType Sum(AttributeType a, AttributeType b); 
    public abstract AttributeType Multiply(AttributeType a, AttributeType b); 
 
    private bool needsUpdate = true; 
 
    #region Exposed Variables 
    /** 
     * This is the composite result of all modifiers and the base value of the attributes. Accessing this dynamically calculates the result. 
     **/ 
    private AttributeType compositeValue; 
    /// <summary>
    /// Recalculated lazily only when something has marked it stale.
    /// </summary>
    public AttributeType CompositeValue { 
        get { 
            if (needsUpdate) { 
				UpdateCompositeValue();
            } 
            return compositeValue; 
		} 
	} 

	private void UpdateCompositeValue() {
		compositeValue = BaseValue;
        //add additive terms
		foreach (AttributeType additiveTerm in offsets.Values) {
			compositeValue = Sum(compositeValue, additiveTerm);
        }

        //multiply by multiplicative terms
		foreach (AttributeType multiplicativeTerm in factors.Values) {
			compositeValue = Multiply(compositeValue, multiplicativeTerm);
        }
		needsUpdate = false;
    }
	 
    /** 
     * This is the base value of the AttributeType to be modified. 
     **/ 
    [SerializeField] 
    private AttributeType baseValue; 
    public AttributeType BaseValue { 
        get { 
            return baseValue; 
        } 
        set { 
            baseValue = value; 
            needsUpdate = true; 
        } 
    } 
    /** 
     * Direct access to the Offset and Multiplier dictionaries. Any changes to these dictionaries will be reflected in the composite. 
     **/ 
    private Dictionary<string, AttributeType> offsets = new Dictionary<string, AttributeType>(); 
    /// <summary>
    /// Any read marks the value stale, because the caller may change the dictionary it gets back.
    /// </summary>
    public Dictionary<string, AttributeType> Offsets { 
        get { 
            needsUpdate = true; 
            return offsets; 
        } 
    } 
    private Dictionary<string, AttributeType> factors = new Dictionary<string, AttributeType>(); 
    public Dictionary<string, AttributeType> Factors { 
        get { 
            needsUpdate = true; 
            return factors; 
        } 
    } 
    #endregion 
 
    #region Convienince Methods 
    /** 
     * To avoid nulls, this returns the default value of the attribute if the offset isn't found. 
     **/ 
    public AttributeType GetOffset(string name) { 
        if (!offsets.ContainsKey(name)) { 
            return default(AttributeType); 
        } 
        return offsets[name]; 
    } 

    public void SetOffset(string name, AttributeType value) {
        // Setting an existing name replaces its value instead of adding a duplicate.
        offsets[name] = value;
        needsUpdate = true; 
    } 

    public void SetOffsets(Dictionary<string, AttributeType> offsetsToAdd) {
        foreach (string offset in offsetsToAdd.Keys) {
			SetOffset(offset, offsetsToAdd[offset]);
        }
    }

    /** 
     * To avoid nulls, this returns the default value of the attribute if the multiplier isn't found. 
     **/ 
    public AttributeType GetFactor(string name) { 
        if (!factors.ContainsKey(name)) { 
            return default(AttributeType); 
        } 
        return factors[name]; 
    } 

	public void SetFactor(string name, AttributeType value) {
        factors[name] = value;
        needsUpdate = true; 
    } 

    public void SetFactors(Dictionary<string, AttributeType> factorsToAdd) {
        foreach (string factor in factorsToAdd.Keys) {
			SetFactor(factor, factorsToAdd[factor]);
        } 
    } 

    #endregion 
} 
