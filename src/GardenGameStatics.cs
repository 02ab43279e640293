/*
 * Registers a quit callback that sets a static shutdown flag; Init also clears the initialized
 * flag.
 */
using UnityEngine;

public static class GardenGameStatics
{
	static bool isShuttingDown;
	static bool initialized;

	public static void Init()
	{
		initialized = false;

		Application.quitting += OnShuttingDown;
	}

	public static void OnShuttingDown()
	{
		isShuttingDown = true;
	}
}
