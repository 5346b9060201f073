/*
 * Holds inspector display options and a static instance reference that only this class can assign.
 */
using UnityEngine;

public class HUDFPS : BaseMonoBehaviour
{
    public static HUDFPS instance { get; private set; }

    public bool allowDrag;

    public bool displayLevelName;

    public bool updateColor = true;

    public float frequency = 0.5f;

    public int nbDecimal = 1;
}
