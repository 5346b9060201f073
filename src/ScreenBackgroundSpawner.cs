/*
 * A level actor that owns one ScreenBackground for the screen at its grid cell. Init finds that
 * screen and attaches itself to it. OnParamLoaded then instantiates the background chosen from the
 * palette by the level's ground skin, sub-skin and this actor's ID. Changing the ID wraps it into
 * the palette's range and replaces the instance. Spawning relies on Init having run, because the
 * new background is initialised with m_screen.
 */
using System;
using UnityEngine;

public class ScreenBackgroundSpawner : ActorBase
{
    /// <summary>
    /// Index into the palette's background list for the level's current skin and sub-skin.
    /// </summary>
    public int                          m_IDBackground;

    protected ScreenBackground m_background = null;
    protected BtmLevelScreen       m_screen = null;

    [BtmEditorData("IDBackground")]
    public int IDBackground 
    { 
        get            { return m_IDBackground;         }
        set
        {
            // Setting the same value does nothing, so no respawn happens.
            if(m_IDBackground != value)
            {
                int count = m_level.Main.GameplayTable.m_defaultBackgroundPalette.GetBackgroundList(m_level.GroundSkin, m_level.SubSkinID).Length; 

                // Wraps only by one step: with 4 backgrounds, -1 becomes 3 and 4 becomes 0, but 6
                // also becomes 0, not 2.
                if(value < 0)
                {
                    m_IDBackground = count-1;
                }
                else if(value >= count)
                {
                    m_IDBackground = 0;
                }
                else
                {
                    m_IDBackground = value;
                }

                _onBackgroundIDchanged();
            }
        }
    }

    public BtmLevelScreen AttachedScreen
    {
        get            { return m_screen;         }
    }

    public ScreenBackground ScreenBackground
    {
        get            { return m_background;         }
    }

    public Color ScreenAmbiantColor
    {
        // Depends only on the skin and sub-skin, not on the chosen background ID.
        get            { return  m_level.Main.GameplayTable.m_defaultBackgroundPalette.GetBackgroundAmbiantColor(m_level.GroundSkin, m_level.SubSkinID); }
    }

    public void SpawnBackgroundIfNotCreated()
    {
        if(m_background == null)
        {
            _spawnBackground();
        }
    }

    /// <summary>
    /// Always false, so editor copy is never offered for this actor.
    /// </summary>
    public override bool CanDoEditorCopyFrom(int _li, int _co)
    {
        return false;
    }

    protected void _onBackgroundIDchanged()
    {
        if(m_background != null)
        {
            // Nulling the field is required, because _spawnBackground returns early while
            // m_background is set.
            GameObject.DestroyImmediate(m_background.gameObject);
            m_background = null;
        }

        _spawnBackground();
    }

    protected void _spawnBackground()
    {
        if(m_background != null)
        {
            return;
        }

        ScreenBackground backgroundToCopy = m_level.Main.GameplayTable.m_defaultBackgroundPalette.GetBackground(m_level.GroundSkin, m_level.SubSkinID, m_IDBackground);

        // The palette prefab is cloned, and Spawner is set before init so AmbiantColor can read
        // the palette. Parenting under the spawner means the instance is destroyed along with it.
        m_background = UnityEngine.Object.Instantiate(backgroundToCopy);
        m_background.Spawner = this;
        m_background.transform.parent = gameObject.transform;

        m_background.init(m_screen);
    }

    public override void Init()
    {
        base.Init();

        // May be null, in which case the spawner stays unattached.
        m_screen = m_level.GetScreenAtSafe(x, y);

        if(m_screen != null)
        {
            m_screen.AttachBackgroundSpawner(this);
        }
    }

    public override void OnParamLoaded()
    {
        _spawnBackground();
    }



    #region ActorBase Overrides
    //-------------------------------------------------------------------

    protected override void _recomputeDepthPositionning()
    {}

    /// <summary>
    /// When registration is allowed, the actor registers with the level at most once, guarded by
    /// m_bRegistered. Otherwise it is only reparented under the level root.
    /// </summary>
    protected override void _register()
    {
        if (m_bAllowRegister == true)
        {
            if (m_bRegistered == false)
            {
                m_level.RegisterActor(this);
                m_bRegistered = true;
            }
        }
        else
        {
            if (m_level != null)
            {
                m_transform.parent = m_level.Root;
            }
        }
    }

    /// <summary>
    /// Unregisters only if it was registered, so repeated calls are harmless.
    /// </summary>
    protected override void _unregister()
    {
        if (m_bAllowRegister == true)
        {
            if (m_bRegistered == true)
            {
                m_level.UnregisterActor(this);
                m_bRegistered = false;
            }
        }
    }

    //-------------------------------------------------------------------
    #endregion
}
