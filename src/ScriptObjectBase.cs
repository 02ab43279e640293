/*
 * Gives a script object two lazily created, name-keyed stores, one for Unity objects and one for
 * ints. Other code sets, reads and removes values by name; setting a name again overwrites it, and
 * unsetting a missing name does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScriptObjectBase : MonoBehaviour
{
	private Dictionary<string, Object> namedObjectVariables;
	private Dictionary<string, int> namedIntVariables;

	public void SetNamedParameter(string name, Object obj)
	{
		if (namedObjectVariables == null)
		{
			namedObjectVariables = new Dictionary<string, Object>();
		}

		namedObjectVariables[name] = obj;
	}

	public void UnsetNamedParameter(string name)
	{
		if (namedObjectVariables != null && namedObjectVariables.ContainsKey(name))
		{
			namedObjectVariables.Remove(name);
		}
	}

	public Object GetNamedParameter(string name)
	{
		Object retVal = null;
		if (namedObjectVariables != null)
		{
			namedObjectVariables.TryGetValue(name, out retVal);
		}

		return retVal;
	}

	public void SetNamedIntVariable(string name, int value)
	{
		if (namedIntVariables == null)
		{
			namedIntVariables = new Dictionary<string, int>();
		}

		namedIntVariables[name] = value;
	}

	public void UnsetNamedIntVariable(string name)
	{
		if (namedIntVariables != null && namedIntVariables.ContainsKey(name))
		{
			namedIntVariables.Remove(name);
		}
	}

	public int GetNamedIntVariable(string name, int defaultValue = 0)
	{
        int retValue = defaultValue;
        // TryGetValue writes 0 on a miss, so the default is put back; example: default 7 with the
        // name unset returns 7, not 0.
        if (namedIntVariables != null && !namedIntVariables.TryGetValue(name, out retValue))
        {
            retValue = defaultValue;
        }

        return retValue;
    }
}
