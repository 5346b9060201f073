/*
 * Tracks whether a switch block is active and reacts when that changes; activity comes either from
 * a manual flag driven by subclasses or from all activable directions being activated.
 * _switchActiveChanged updates the center sprite, notifies the level's observers and then calls
 * _onSwitchActiveChanged, which lights the icon, plays a feedback and starts a blink that
 * TacUpdate animates. Editor properties drive the icon through _applyIcon, and the nested filters
 * hide some options for ghost actors. Save and Load copy the per-direction flags and the manual
 * flag, and Load replays the change path when the restored activity differs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block that switch your attention (usually light up)
/// </summary>
public class BtmBlockSwitch : BtmBlockBase
{
    public tk2dAnimatedSprite m_spriteIconCenter;
    public tk2dSprite m_colorSpriteIconCenterOrNil;

    public Color m_colorSpriteIconCenterOn = Color.white;
    public Color m_colorSpriteIconCenterOff = Color.white;

    public SwitchIcon m_switchIcon;

    [SerializeField]
    private SwitchIconID m_switchID = SwitchIconID.Triangle;

    [SerializeField]
    [HideInInspector]
    private bool m_bHideSwitchIdIcon;

    [SerializeField]
    [HideInInspector]
    private bool m_bAllowLinkFeedback = true;

    [HideInInspector]
    [SerializeField]
    private bool m_bToggleActivation;

    [SerializeField]
    [HideInInspector]
    private bool m_bOneShotActivation;

    /// <summary>
    /// Directions that must all be activated for the switch to count as active when manual
    /// activation is off.
    /// </summary>
    [SerializeField]
    protected Bool4 m_activableDirs;

    /// <summary>
    /// When set, IsSwitchActive ignores the direction flags and returns m_bManuallyActivated.
    /// </summary>
    private bool m_bRequireManualActivation;
    private bool m_bManuallyActivated;

    protected bool[] m_activatedDirs = new bool[(int)eDir.Count];

    /// <summary>
    /// Saved and restored with each frame, but cleared on every Start.
    /// </summary>
    protected bool[] m_bActivatedAtLeastOneTime = new bool[(int)eDir.Count];

    /// <summary>
    /// Activation state the current blink was started for; a different state restarts the blink.
    /// </summary>
    protected bool m_bActivatedDeferred;
    protected bool m_bActivationBlink;
    protected float m_blinkTimeLeft;
    protected float m_blinkTime;

    public enum SwitchIconID
    {
        None,
        Triangle,
        Square,
        Moon,
        Diamond,
        Star,
        Circle,
        Cross,
        Circles
    }


    public static Dictionary<SwitchIconID, string> SwitchIconIDToAnimName = new Dictionary<SwitchIconID, string>()
    {
        {SwitchIconID.None, "0"},
        {SwitchIconID.Triangle, "0"},
        {SwitchIconID.Square, "1"},
        {SwitchIconID.Moon, "2"},
        {SwitchIconID.Diamond, "3"},
        {SwitchIconID.Star, "4"},
        {SwitchIconID.Circle, "5"},
        {SwitchIconID.Cross, "6"},
        {SwitchIconID.Circles, "7"}
    };

    public class SwitchIDFilter : AttributeFilter
    {
        /// <summary>
        /// Hides the None choice for SwitchGhost and LinkCrystalGhost actors; any other object,
        /// including one that is not an actor, is offered every value.
        /// </summary>
        public override bool DisplayEnum(object obj, int enumValue)
        {
            ActorBase actor = obj as ActorBase;

            if (actor)
            {
                switch (actor.ID)
                {
                    case EditorSpawnableActors.SwitchGhost:
                    case EditorSpawnableActors.LinkCrystalGhost:
                        if ((SwitchIconID)enumValue == SwitchIconID.None)
                        {
                            return false;
                        }
                        break;
                }
            }

            return true;
        }
    }
    
    public class ExcludeGhostSwitchFilter : AttributeFilter
    {
        /// <summary>
        /// Hides the property for SwitchGhost actors only.
        /// </summary>
        public override bool Display(object obj)
        {
            ActorBase actor = (ActorBase)obj;
            switch (actor.ID)
            {
                case EditorSpawnableActors.SwitchGhost:
                    return false;
            }

            return true;
        }
    }

    [BtmEditorDataAttribute("SwitchID", "ID of the switch", typeof(SwitchIDFilter))]
    public SwitchIconID SwitchID
    {
        get
        {
            return m_switchID;
        }
        set
        {
            m_switchID = value;
            _applyIcon();
        }
    }

    [BtmEditorDataAttribute("HideSwitchIdIcon", "Put ? in place of he Switch Icon", typeof(ExcludeGhostSwitchFilter))]
    public bool HideSwitchIdIcon
    {
        get
        {
            return m_bHideSwitchIdIcon;
        }
        set
        {
            m_bHideSwitchIdIcon = value;
            _applyIcon();
        }
    }

    /// <summary>
    /// Does nothing until m_switchIcon is assigned. Otherwise the icon shows a question mark when
    /// HideSwitchIdIcon is set or a subclass forces it, then takes the switch's icon type and
    /// redraws.
    /// </summary>
    private void _applyIcon()
    {
        if (m_switchIcon != null)
        {
            m_switchIcon.InterrogationMark = HideSwitchIdIcon || _alwaysUseInterrogationMark();
            m_switchIcon.Type(SwitchID);
            m_switchIcon.ForceRefreshAnim();
        }
    }

    protected virtual bool _alwaysUseInterrogationMark()
    {
        return false;
    }

    [BtmEditorDataAttribute("ToggleActivation", "The switch will instant toggle each time you pass an element throught it", typeof(ExcludeGhostSwitchFilter))]
    public bool ToggleActivation
    {
        get
        {
            return m_bToggleActivation;
        }
        set
        {
            m_bToggleActivation = value;
            _onToggleActivationChanged();
        }
    }

    [BtmEditorDataAttribute("AllowLinkFeedback", "The switch will send a feedback that link it to the device it activates", null, true)]
    public bool AllowLinkFeedback
    {
        get
        {
            return m_bAllowLinkFeedback;
        }
        set
        {
            m_bAllowLinkFeedback = value;
        }
    }

    [BtmEditorDataAttribute("OneShot", typeof(ExcludeGhostSwitchFilter))]
    public bool OneShotActivation
    {
        get
        {
            return m_bOneShotActivation;
        }
        set
        {
            m_bOneShotActivation = value;
        }
    }

    protected bool _getActivatedDir(int _dirId)
    {
        return m_activatedDirs[_dirId];
    }

    public override void Init()
    {
        base.Init();
        _applyIcon();
    }

    public override void Start()
    {
        base.Start();
        // The center color starts from the current activity, so the sprite matches before any
        // change event.
        if (m_colorSpriteIconCenterOrNil != null)
        {
            m_colorSpriteIconCenterOrNil.color = IsSwitchActive() ? m_colorSpriteIconCenterOn : m_colorSpriteIconCenterOff;
        }
        
        // In play the switch registers with the level; in the editor only its icon joins the
        // editor update list, which OnEditiorDestroyed undoes.
        if (m_level != null)
        {
            if (!m_level.IsInEditMode())
            {
                m_level.AddSwitch(this);
            }
            else
            {
                m_level.BlockManager.AddEditorSwitchIconUpdate(m_switchIcon);
            }
        }

        // Starting again wipes the record of directions activated at least once.
        Array.Clear(m_bActivatedAtLeastOneTime, 0, m_bActivatedAtLeastOneTime.Length);
    }

    public override void OnEditiorDestroyed()
    {
        base.OnEditiorDestroyed();
        m_level.BlockManager.RemoveEditorSwitchIconUpdate(m_switchIcon);

    }

    public override void TacUpdate()
    {
        base.TacUpdate();

        // Blinks the activation elements for SwitchActivatedBlockBlinkTime seconds, then leaves
        // them shown.
        if (m_bActivationBlink)
        {
            m_blinkTimeLeft -= Time.deltaTime;

            if (m_blinkTimeLeft <= 0)
            {
                _showActivationElements(true);
                m_bActivationBlink = false;
            }
            else
            {
                // The sine runs SwitchActivatedBlockBlinkNum full cycles across the blink time,
                // and elements show while it is positive. With 3 cycles over 1.5 s, each 0.5 s
                // cycle hides them for its first 0.25 s and shows them for the second.
                _showActivationElements(Mathf.Sin(m_blinkTimeLeft / m_blinkTime * BtmMain.Instance.GameplayTable.SwitchActivatedBlockBlinkNum * 2 * Mathf.PI) > 0);
            }
        }

    }

    protected virtual void _showActivationElements(bool _bActivated)
    {
        if (m_switchIcon != null)
        {
            m_switchIcon.Icon.Visible = _bActivated;
        }
    }

    protected void _setRequireManualActivation(bool _bRequireManualActivation)
    {
        m_bRequireManualActivation = _bRequireManualActivation;
    }

    /// <summary>
    /// Ignored when SwitchID is None, in edit mode, when manual activation is not required, or when
    /// the value is unchanged; otherwise it stores the flag and runs the full change path.
    /// </summary>
    protected void _setManualActivation(bool _bActivated)
    {
        if (SwitchID == SwitchIconID.None)
        {
            return;
        }

        if (m_level != null && !m_level.IsInEditMode() &&  m_bRequireManualActivation && _bActivated != m_bManuallyActivated)
        {
            m_bManuallyActivated = _bActivated;
            _switchActiveChanged(_bActivated);
        }
    }

    protected virtual void _onToggleActivationChanged()
    { }

    protected virtual void _onActivableDirChanged(int _dir)
    { }

    protected virtual void _onActivatedDirChanged(int _dir)
    { }

    protected virtual void _onSwitchActiveChanged(bool _isActive)
    {
        if (m_switchIcon != null)
        {
            m_switchIcon.Light(_isActive);
        }

        _playActivationFeedback(_isActive);

        // A blink already running toward the same state is left alone, so repeated notifications
        // do not restart it.
        if (!m_bActivationBlink || m_bActivatedDeferred != _isActive)
        {
            m_bActivationBlink = true;
            m_bActivatedDeferred = _isActive;
            m_blinkTimeLeft = BtmMain.Instance.GameplayTable.SwitchActivatedBlockBlinkTime;
            m_blinkTime = m_blinkTimeLeft;
        }

        // When the configured blink time is zero or less, the blink just armed is cancelled at
        // once.
        if (m_blinkTimeLeft > 0)
        {
            return;
        }

        // cancel blinking
        m_bActivationBlink = false;
        m_blinkTimeLeft = 0;
        m_bActivatedDeferred = _isActive;

    }

    protected virtual void _playActivationFeedback(bool _isActive)
    {
        FeedbackOneshot feedback = _isActive ? FeedbackBank.block.switchOn : FeedbackBank.block.switchOff;
        Manager.feedback.play(feedback, getScreen(), transform.position, this);
    }

    protected void _switchActiveChanged(bool _isActive)
    {
        // An animated center sprite takes precedence over the tinted one, and only one of them is
        // updated. Observers are notified before the subclass hook and feedback run.
        if (m_spriteIconCenter != null)
        {
            m_spriteIconCenter.Play(_isActive ? "On" : "Off");
        }
        else if (m_colorSpriteIconCenterOrNil != null)
        {
            m_colorSpriteIconCenterOrNil.color = _isActive ? m_colorSpriteIconCenterOn : m_colorSpriteIconCenterOff;
        }

        m_level.NotifyObservers(this);

        _onSwitchActiveChanged(_isActive);
    }

    public bool IsSwitchActive()
    {
        // With manual activation off, every activable direction must be activated: with North and
        // East activable and only North activated, the result is false. If no direction is
        // activable, the loop finds nothing missing and returns true.
        if (m_bRequireManualActivation)
        {
            return m_bManuallyActivated;
        }
        else
        {
            for (int i = 0; i < (int)eDir.Count; i++)
            {
                if (m_activableDirs[i])
                {
                    if (!m_activatedDirs[i])
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public Vector3 GetLinkAnchor()
    {
        // Falls back to the block's own position when there is no icon sprite.
        if (m_switchIcon == null || m_switchIcon.Icon == null)
        {
            return position;
        }

        return m_switchIcon.Icon.transform.position;
    }

    public class FrameArchive
    {
        public bool m_bManuallyActivated;
        public bool[] m_activatedDirs = new bool[(int)eDir.Count];
        public bool[] m_bActivatedAtLeastOneTime = new bool[(int)eDir.Count];

        /// <summary>
        /// One slot for the manual flag, plus one per direction for each of the two arrays.
        /// </summary>
        public static int sizeOf { get { return 1 + 2 * (int)eDir.Count; } }
    }

    public override bool useArchive
    {
        get { return true; }
    }

    public override Type archiveType { get { return typeof(FrameArchive); } }

    public override int sizeOf { get { return FrameArchive.sizeOf; } }

    public override object Save()
    {
        FrameArchive data = new FrameArchive();
        Save(data);
        return data;
    }

    public override void Save(object _frame)
    {
        FrameArchive frame = (FrameArchive)_frame;

        // Elements are copied into the frame's own arrays, so later changes to this switch do not
        // alter a saved frame.
        Array.Copy(m_activatedDirs, frame.m_activatedDirs, (int)eDir.Count);
        frame.m_bManuallyActivated = m_bManuallyActivated;
        Array.Copy(m_bActivatedAtLeastOneTime, frame.m_bActivatedAtLeastOneTime, (int)eDir.Count);
    }

    public override void PostLoad(object _frame) { }

    public override void Load(object _frame)
    {
        FrameArchive frame = (FrameArchive)_frame;

        // Activity is compared before and after the restore. A flip replays sprite, observers,
        // feedback and blink; otherwise observers are still notified.
        bool preIsActive = IsSwitchActive();

        Array.Copy(frame.m_activatedDirs, m_activatedDirs, (int)eDir.Count);
        m_bManuallyActivated = frame.m_bManuallyActivated;
        Array.Copy(frame.m_bActivatedAtLeastOneTime, m_bActivatedAtLeastOneTime, (int)eDir.Count);

        bool postIsActive = IsSwitchActive();

        if (preIsActive != postIsActive)
        {
            _switchActiveChanged(IsSwitchActive());
        }
        else
        {
            m_level.NotifyObservers(this);
        }

        // Each of the four directions is reported, so subclass hooks see every restored direction
        // flag whether or not it changed.
        _onActivatedDirChanged((int)eDir.East);
        _onActivatedDirChanged((int)eDir.West);
        _onActivatedDirChanged((int)eDir.South);
        _onActivatedDirChanged((int)eDir.North);
    }
}
