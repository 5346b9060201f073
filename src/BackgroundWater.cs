/*
 * Reuses the BackgroundPlane quad mesh unchanged under its own component type.
 */
using UnityEngine;

public class BackgroundWater : BackgroundPlane
{
}
