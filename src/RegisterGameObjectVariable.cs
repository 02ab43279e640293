/*
 * On Start, publishes this GameObject in GlobalObjectVariables under variableName.
 */
using UnityEngine;

public class RegisterGameObjectVariable : MonoBehaviour
{
    public string variableName;

	// Use this for initialization
	void Start ()
    {
        GlobalObjectVariables.SetGameVariable(variableName, gameObject);
	}
}
