/*
 * Static read-only startup settings for safe mode, clearing achievements, a safe-mode size and a
 * debug profile index, fixed here at false or -1.
 */
using UnityEngine;


public static class CommandLineArguments
{
	
public static readonly bool isSafeMode	= false;
public static readonly bool clearAchievements = false;

public static readonly int safeModeWidth		= -1;
public static readonly int safeModeHeight = -1;

public static readonly int unlockAllDebugProfileIndex = -1;

}
