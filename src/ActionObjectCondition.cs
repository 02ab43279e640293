using UnityEngine;


[System.Serializable]
public class ActionObjectCondition {

	public enum CompareType{

        [System.ComponentModel.Description("<")]
        LessThan,

        [System.ComponentModel.Description("<=")]
        LessThanOrEqualTo,

        [System.ComponentModel.Description("==")]
        Equals,

        [System.ComponentModel.Description(">")]
        MoreThan,

        [System.ComponentModel.Description(">=")]
        MoreThanOrEqualTo,

        [System.ComponentModel.Description("!=")]
        NotEqualTo };

	public enum VariableType {SaveKey, ObjectVar, SaveGame = SaveKey};

    private const int DEFAULT_INT_VALUE = -99999;
    private const int DEFAULT_OBJECT_VAR_VALUE = -9999;
	
	public VariableType type;
	public string value1;
	public string value2;
	
	public CompareType compareType = CompareType.Equals;
	
	public bool Evaluate(ScriptObjectBase forObject) {
		int value1Int = 0;
		int value2Int = 0;
		
		//We have two ways we could store out values, either as an int....
		bool value1VariableFound = false;
		bool value2VariableFound = false;
		
		value1VariableFound = ParseIntValue(value1, ref value1Int, type, forObject);
		value2VariableFound = ParseIntValue(value2, ref value2Int, type, forObject);
		
		
		if(value1VariableFound && value2VariableFound) {
			switch(compareType) {
				case CompareType.Equals:
					return value1Int == value2Int;
				case CompareType.NotEqualTo:
					return value1Int != value2Int;
				case CompareType.LessThan:
					return value1Int < value2Int;
				case CompareType.LessThanOrEqualTo:
					return value1Int <= value2Int;
				case CompareType.MoreThan:
					return value1Int > value2Int;
				case CompareType.MoreThanOrEqualTo:
					return value1Int >= value2Int;
				default:
					break;
			}
		}
		
		return false;
	}
	
	public bool IsValidCondition() {
		return !string.IsNullOrEmpty(value1) && !string.IsNullOrEmpty(value2);
	}
    
    /// <summary>
    /// Tries to get an int value from the store (if it exists).
    /// </summary>
    /// <returns>int value of retValue is valid</returns>
    private static bool TryGetIntFromSave(string key, ref int retValue) {

        int value = SaveGame.GetInt(key, DEFAULT_INT_VALUE);

        if (value != DEFAULT_INT_VALUE) {
            retValue = value;
            return true;
        }

        return false;
    }


    private static bool ParseIntValue(string valueName, ref int outVal, VariableType type, ScriptObjectBase forObject) {

        int numValue = 0;

        // Try to parse value as string first
        if (int.TryParse(valueName, out numValue)) {
            outVal = numValue;
            return true;
        }
        //Then try to use variables stored on the ScriptObjectBase
        if (type == VariableType.ObjectVar && forObject) {
            int objectIntVariable = forObject.GetNamedIntVariable(valueName, DEFAULT_OBJECT_VAR_VALUE);

            if (objectIntVariable != DEFAULT_OBJECT_VAR_VALUE) {
                outVal = objectIntVariable;
                return true;
            }
        }

        // If not try to use save game key
        if (TryGetIntFromSave(valueName, ref outVal)) {
            return true;
        }

        //Otherwise, everything has failed and the key doesn't exist
        outVal = 0;
        return true;
    }


    public override string ToString() {
        return value1 + " " + this.compareType + " " + value2;
    }

}
