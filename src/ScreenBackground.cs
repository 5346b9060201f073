/*
 * A background instance placed on a level screen and scaled so art made for one reference screen
 * size fits the screen's actual size. A spawner assigns itself through Spawner and then calls init
 * with its screen. The ambient colour is the instance's own value while the override is on,
 * otherwise the spawner's palette colour, otherwise white. Bounds come from the level's screen
 * sizes plus a fixed margin.
 */
using System;
using UnityEngine;

public class ScreenBackground : BaseMonoBehaviour
{
    /// <summary>
    /// Inner is the playable screen size, Outer adds the margin on each side, and OuterOuter adds
    /// it twice on each side.
    /// </summary>
    public enum Bound
    {
        Inner,
        Outer,
        OuterOuter
    }

    [SerializeField, HideInInspector]
    bool  m_bOverrideColor = false;

    /// <summary>
    /// Used only when the override is off and no spawner is set.
    /// </summary>
    static Color DefaultColor = Color.white;

    protected    ScreenBackgroundSpawner m_spawner = null;

    public MeshRenderer backgroundRenderer;
    public LevelScreenSize referenceSize  = LevelScreenSize.Medium;
    public Bound referenceBound  = Bound.Outer;

    [HideInInspector][SerializeField]
    Color m_ambiantColor = Color.white;

    /// <summary>
    /// Whenever a spawner exists, setting this refreshes the current screen, even if that screen is
    /// not this background's own.
    /// </summary>
    [BtmEditorData("OverrideAmbiantColor")]
    public bool OverrideAmbiantColor {
        get { return m_bOverrideColor; }
        set {
            m_bOverrideColor = value;
            if(m_spawner != null)
            {
                m_spawner.Level.CurrentScreen.RefreshAmbiantColor();
            }
        }
    }

    [BtmEditorData("AmbiantColor")]
    public Color AmbiantColor {
        get 
        { 
            if(m_bOverrideColor)
            {
                return m_ambiantColor;
            }
            else if(m_spawner != null)
            {
                return m_spawner.ScreenAmbiantColor;
            }
            return DefaultColor;
        }
        set
        {
            // While the override is off the value is dropped, since the getter would not return it
            // anyway.
            if(m_bOverrideColor)
            {
                m_ambiantColor = value;

                // Refreshes only when this background's screen is the one currently shown.
                if(m_spawner != null && m_spawner.Level.CurrentScreen == m_spawner.AttachedScreen)
                {
                    m_spawner.Level.CurrentScreen.RefreshAmbiantColor();
                }
            }
        }
    }

    public ScreenBackgroundSpawner Spawner
    {
        set
        {
            m_spawner = value;
        }
    }

    LevelScreenSize getSize(BtmLevel _level)
    {
        // Any width other than 15, 11 or 9 falls back to Medium.
        switch(_level.PlayableScreenW)
        {
            case 15:    return LevelScreenSize.Large;
            case 11:    return LevelScreenSize.Medium;
            case 9:     return LevelScreenSize.Small ;
        }
        return LevelScreenSize.Medium;
    }

    /// <summary>
    /// Indexed by (int)LevelScreenSize, so the enum order must match this array's order.
    /// </summary>
    static readonly Vector2[] innerSizes = BtmLevel.screenSizes;
    static readonly Vector2 margin = new Vector2(3, 3);

    public Vector2 innerSize  {  get { return innerSizes[(int)referenceSize]; } }
    /// <summary>
    /// For an inner width w, the outer width is w+6 and the outer-outer width is w+12.
    /// </summary>
    public Vector2 outerSize  {  get { return innerSize + margin * 2; } }
    public Vector2 outerOuterSize  {  get { return innerSize + margin * 4;  } }

    public static Vector2 getInnerSize(LevelScreenSize _size)  {  return innerSizes[(int)_size];  }
    public static Vector2 getOuterSize(LevelScreenSize _size)  {  return innerSizes[(int)_size] + margin*2; }
    public static Vector2 getOuterOuterSize(LevelScreenSize _size)  {  return innerSizes[(int)_size] + margin*4;  }

    public static Vector2 getBounds(LevelScreenSize _size, Bound _bound)
    {
        switch(_bound)
        {
            case Bound.Inner:      return getInnerSize(_size);
            case Bound.Outer:      return getOuterSize(_size);
            case Bound.OuterOuter: return getOuterOuterSize(_size);
        }
        // Reached only by an int cast to Bound outside the three named values.
        throw new System.ArgumentOutOfRangeException("_bound");
    }

    public void init(BtmLevelScreen _screen)
    {
        Vector3 pos = Vector3.zero;
        // z stays 0 from Vector3.zero; only x and y come from the screen's centre.
        _screen.GetCenterPos(out pos.x, out pos.y);
        pos.x+=0.15f;
        pos.y+=-0.15f;
        transform.position = pos;

        LevelScreenSize size = getSize(_screen.Level);

        setScale(transform, size);
    }

    void setScale(Transform _transform, LevelScreenSize _screenSize)
    {
        // The scale is the ratio of the actual screen's bound to the reference bound, both using
        // referenceBound. When the two sizes are equal, the scale is 1.
        Vector2 refBound    = getBounds(referenceSize, referenceBound);
        Vector2 screenBound = getBounds(_screenSize,   referenceBound);
        Vector2 scale = screenBound.div(refBound);
        _transform.localScale2d(scale);
    }
}
