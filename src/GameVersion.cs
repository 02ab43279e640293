/*
 * Supplies the game's version label as a fixed string in code.
 */
using UnityEngine;

public class GameVersion
{
	public static string GetVersionString()
	{
		string result = "Unknown";

		result = "1.0(build 6)";
	
		return result;
	}
}
