using UnityEngine;
using UnityEngine.UI;
using TapticPlugin;

public static class MyeExtensions
{
	/// <summary>
	/// Returns a bool telling if the given parameter exist on the Animator or not.
	/// </summary>
	/// <returns><c>true</c>, if parameter was containsed, <c>false</c> otherwise.</returns>
	/// <param name="_Anim">The Animator reference.</param>
	/// <param name="_ParamName">The Name of the parameter to search for.</param>
	public static bool ContainsParam(this Animator _Anim, string _ParamName) 
	{
		foreach (AnimatorControllerParameter param in _Anim.parameters) 
		{
			if (param.name == _ParamName) return true;
		}
		return false;
	}
}

public class UI_InventoryItemSlot : MonoBehaviour
{
    public Text countLabel;
    public GameObject highlightItem;

    public void EnableDrag()
    {
        transform.localScale = Vector3.one;
    }

    public void DisableDrag()
    {
        transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
    }
}
