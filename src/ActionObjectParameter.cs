/*
 * Serializable pairing of a name with any Unity object used as a parameter.
 */
using UnityEngine;

[System.Serializable]
public struct ActionObjectParameter
{
    public string name;     // A name for identifying this parameter
    public Object parm;     // The object being passed in as a parameter
}
