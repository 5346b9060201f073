using UnityEngine;

/// <summary>
/// A menu tab facilitating a set of different functionalities.
/// </summary>
public class MenuTabOptions : MenuTab
{
}
