/*
 * Removes an item by moving the last into its slot; order changes.
 */
using System.Collections.Generic;

public static class ExtensionMethods
{
	public static void RemoveSwap<T>(this List<T> list, int index)
	{
		list[index] = list[list.Count-1];
		list.RemoveAt(list.Count-1);
	}
}
