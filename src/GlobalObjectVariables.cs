/*
 * A static, name-keyed registry of Unity objects shared by all callers. Setting an existing name
 * replaces its value, looking up an unknown name returns null, and StaticReset and Reset both
 * clear every entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalObjectVariables : MonoBehaviour
{
	static Dictionary<string, Object> namedVariables = new Dictionary<string, Object>(); 
	public static void StaticReset()
	{
		namedVariables.Clear();
	}

	public static void SetGameVariable(string name, Object obj)
	{
		namedVariables[name] = obj;
	}

	public static void UnsetGameVariable(string name)
	{
		if(namedVariables != null && namedVariables.ContainsKey(name))
		{
			namedVariables.Remove(name);
		}
	}

	public static Object GetGameVariable(string name)
	{
		Object foundVariable = null;
		if(namedVariables != null)
		{
			namedVariables.TryGetValue(name, out foundVariable);
		}
		return foundVariable;
	}

	public static void Reset()
	{
		namedVariables.Clear();
	}



}
