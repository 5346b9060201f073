/*
 * Keeps gameplay and presentation tuning values in a Unity ScriptableObject, so they are stored in
 * an asset rather than in code. Most values follow one pattern: a serialized field hidden from the
 * default Inspector, paired with a property of the same type that is tagged with
 * BtmEditorLiveTweakData, whose key string is the property's own name in every pair here. A few
 * fields are plain public fields that show in the Inspector and are used directly. Only two
 * setters do more than store the value: SlimeTimePivoting keeps a floor of 0.1, and
 * SlimeMaxVelocity makes both components non-negative. Callers reach the active table through the
 * static Current property, and ShallowCopy makes a memberwise copy that still shares the
 * reference-type members.
 */
using UnityEngine;

/// <summary>
/// As a ScriptableObject, an instance is usually an asset or comes from
/// ScriptableObject.CreateInstance. The field initializers below only set defaults for a fresh
/// instance; when an existing asset loads, Unity overwrites them with the saved values. Changing an
/// initializer here does not change assets that already exist.
/// </summary>
public class BtmGameplayTable : ScriptableObject
{  
    /// <summary>
    /// This field shows the pattern used by most values in the class. [SerializeField] makes Unity
    /// save the field even though it is not public, and [HideInInspector] keeps it off the default
    /// Inspector, so code goes through the property below. Unity stores the value under the field's
    /// name, so renaming the field loses the values saved in existing assets.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected Color m_RewindFadeColor                       = Color.white;
    /// <summary>
    /// These public fields have no property and no BtmEditorLiveTweakData key. Because they are
    /// public, Unity serializes them and shows them in the default Inspector. Both default to 0.
    /// </summary>
    public int ItemPathFindCost                             = 0;
    public int FencePathFindCost                            = 0;
    /// <summary>
    /// The three movement values default to 5, 1 and 1. As public fields they take any float, zero
    /// and negative numbers included, with no check.
    /// </summary>
    public float moveMaxSpeed                               = 5f;
    public float moveAcceleration                           = 1f;
    public float moveDeceleration                           = 1f;
    /// <summary>
    /// Like most accessors here, this property is a plain pass-through: the getter returns the
    /// backing field and the setter stores the value with no validation. The key is a verbatim
    /// string literal, so renaming the property with a refactoring tool does not change it.
    /// </summary>
    [BtmEditorLiveTweakData(@"RewindFadeColor")]
    public  Color RewindFadeColor
    {
        get { return this.m_RewindFadeColor; }
        set{ this.m_RewindFadeColor = value; }
    }

    /// <summary>
    /// The field name (FrozeTime) differs from the property name (StopTime). Saved assets store the
    /// value under m_bFrozeTimeWhenMoving, so the property can be renamed without touching data,
    /// but the field cannot. The default is true.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected bool m_bFrozeTimeWhenMoving                   = true;
    [BtmEditorLiveTweakData(@"StopTimeWhenMoving")]
    public  bool StopTimeWhenMoving
    {
        get { return this.m_bFrozeTimeWhenMoving; }
        set{ this.m_bFrozeTimeWhenMoving = value; }
    }

    /// <summary>
    /// Defaults to true. The property below stores whatever bool it is given.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected bool m_bHudHideEditorInfoInChapter            = true;
    [BtmEditorLiveTweakData(@"HudHideEditorInfoInChapter")]
    public  bool HudHideEditorInfoInChapter
    {
        get { return this.m_bHudHideEditorInfoInChapter; }
        set{ this.m_bHudHideEditorInfoInChapter = value; }
    }

    /// <summary>
    /// This public reference shows in the Inspector and is read and written directly, with no
    /// property or tweak key. It is null until an asset is assigned, and nothing here checks it for
    /// null.
    /// </summary>
    [SerializeField]
    public BtmBlockDecorationPalette m_decorationPalette    = null;

    /// <summary>
    /// The MoveTile speed fields default to 1.0. They are separate values, so changing one leaves
    /// the others unchanged.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_MoveTileScalePropagationSpeed         = 1.0f;
    [BtmEditorLiveTweakData(@"MoveTileScalePropagationSpeed")]
    public  float MoveTileScalePropagationSpeed
    {
        get { return this.m_MoveTileScalePropagationSpeed; }
        set{ this.m_MoveTileScalePropagationSpeed = value; }
    }

    /// <summary>
    /// Another 1.0 default. The setter does not check the sign, so zero or negative values are
    /// stored as given.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_MoveTileScaleTargetSpeed              = 1.0f;
    [BtmEditorLiveTweakData(@"MoveTileScaleTargetSpeed")]
    public  float MoveTileScaleTargetSpeed
    {
        get { return this.m_MoveTileScaleTargetSpeed; }
        set{ this.m_MoveTileScaleTargetSpeed = value; }
    }

    /// <summary>
    /// The default is Vector2.one, which is (1, 1). Vector2 is a struct and the getter returns a
    /// copy, so writing table.MoveTileSilouhetteMinMaxScale.x = 2 does not compile; assign a whole
    /// new Vector2 through the setter instead.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected Vector2 m_MoveTileSilouhetteMinMaxScale       = Vector2.one;
    [BtmEditorLiveTweakData(@"MoveTileSilouhetteMinMaxScale")]
    public  Vector2 MoveTileSilouhetteMinMaxScale
    {
        get { return this.m_MoveTileSilouhetteMinMaxScale; }
        set{ this.m_MoveTileSilouhetteMinMaxScale = value; }
    }

    /// <summary>
    /// Defaults to 1.0 and is stored without checks.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_MoveTileSilouhetteSpeedScale          = 1.0f;
    [BtmEditorLiveTweakData(@"MoveTileSilouhetteSpeedScale")]
    public  float MoveTileSilouhetteSpeedScale
    {
        get { return this.m_MoveTileSilouhetteSpeedScale; }
        set{ this.m_MoveTileSilouhetteSpeedScale = value; }
    }

    /// <summary>
    /// Defaults to 1.5, the same number as the field below, but the two are independent.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_MoveTileScaleTargetMax                = 1.5f;
    [BtmEditorLiveTweakData(@"MoveTileScaleTargetMax")]
    public  float MoveTileScaleTargetMax
    {
        get { return this.m_MoveTileScaleTargetMax; }
        set{ this.m_MoveTileScaleTargetMax = value; }
    }

    /// <summary>
    /// Defaults to 1.5 and is stored without checks.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_MoveTileScaleMagnetDist               = 1.5f;
    [BtmEditorLiveTweakData(@"MoveTileScaleMagnetDist")]
    public  float MoveTileScaleMagnetDist
    {
        get { return this.m_MoveTileScaleMagnetDist; }
        set{ this.m_MoveTileScaleMagnetDist = value; }
    }

    /// <summary>
    /// The three MoveTile alpha values all default to 1.0 and are stored as given.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_MoveTileAlphaTargetSpeed              = 1.0f;
    [BtmEditorLiveTweakData(@"MoveTileAlphaTargetSpeed")]
    public  float MoveTileAlphaTargetSpeed
    {
        get { return this.m_MoveTileAlphaTargetSpeed; }
        set{ this.m_MoveTileAlphaTargetSpeed = value; }
    }

    /// <summary>
    /// This value is kept apart from MoveTileAlphaTargetSpeed, so each can be tuned on its own.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_MoveTileConsumeAlphaTargetSpeed       = 1.0f;
    [BtmEditorLiveTweakData(@"MoveTileConsumeAlphaTargetSpeed")]
    public  float MoveTileConsumeAlphaTargetSpeed
    {
        get { return this.m_MoveTileConsumeAlphaTargetSpeed; }
        set{ this.m_MoveTileConsumeAlphaTargetSpeed = value; }
    }

    /// <summary>
    /// Defaults to 1.0 and has a plain pass-through setter.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_MoveTileAlphaPropagationSpeed         = 1.0f;
    [BtmEditorLiveTweakData(@"MoveTileAlphaPropagationSpeed")]
    public  float MoveTileAlphaPropagationSpeed
    {
        get { return this.m_MoveTileAlphaPropagationSpeed; }
        set{ this.m_MoveTileAlphaPropagationSpeed = value; }
    }

    /// <summary>
    /// Unlike most fields here, this one has no m_ prefix, and its property has a different, longer
    /// name. Assets store the value as CollectRange, so renaming the field to match the others
    /// would drop saved values. It is an int defaulting to 5, so only whole numbers are stored.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected int CollectRange                              = 5;
    [BtmEditorLiveTweakData(@"PsychobotManualCollectRange")]
    public  int PsychobotManualCollectRange
    {
        get { return this.CollectRange; }
        set{ this.CollectRange = value; }
    }

    /// <summary>
    /// This field also lacks the m_ prefix and is exposed as PsychobotMoveConsumeTime. It defaults
    /// to 0.1, and renaming the field would lose saved data.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float ConsumeTime                             = 0.1f;
    [BtmEditorLiveTweakData(@"PsychobotMoveConsumeTime")]
    public  float PsychobotMoveConsumeTime
    {
        get { return this.ConsumeTime; }
        set{ this.ConsumeTime = value; }
    }

    /// <summary>
    /// An int defaulting to 0. Any integer, negative ones included, is stored unchanged.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected int m_moveCellDecelThreshold                          = 0;
    [BtmEditorLiveTweakData(@"PsychobotMoveCellDecelThreshold")]
    public int PsychobotMoveCellDecelThreshold
    {
        get { return this.m_moveCellDecelThreshold; }
        set{ this.m_moveCellDecelThreshold = value; }
    }

    /// <summary>
    /// A float defaulting to 4 with no range check.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_moveCellDecelFactor                           = 4f;
    [BtmEditorLiveTweakData(@"PsychobotMoveCellDecelFactor")]
    public float PsychobotMoveCellDecelFactor
    {
        get { return this.m_moveCellDecelFactor; }
        set{ this.m_moveCellDecelFactor = value; }
    }

    
    /// <summary>
    /// Defaults to true. The attribute order here ([SerializeField] before [HideInInspector])
    /// differs from neighbouring fields, but attribute order has no effect in C#.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected bool m_PsychobotUseSnooze                     = true;
    [BtmEditorLiveTweakData(@"PsychobotUseSnooze")]
    public  bool PsychobotUseSnooze
    {
        get { return this.m_PsychobotUseSnooze; }
        set{ this.m_PsychobotUseSnooze = value; }
    }

    /// <summary>
    /// Defaults to 0.16 and is stored without checks.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected float m_PsyRejectCooldownTime                 = 0.16f;
    [BtmEditorLiveTweakData(@"PsyRejectCooldownTime")]
    public  float PsyRejectCooldownTime
    {
        get { return this.m_PsyRejectCooldownTime; }
        set{ this.m_PsyRejectCooldownTime = value; }
    }

    /// <summary>
    /// Defaults to 10.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_PsychobotSnoozeTime                   = 10f;
    [BtmEditorLiveTweakData(@"PsychobotSnoozeTime")]
    public  float PsychobotSnoozeTime
    {
        get { return this.m_PsychobotSnoozeTime; }
        set{ this.m_PsychobotSnoozeTime = value; }
    }

    /// <summary>
    /// The PsyGrabBeam fields are private rather than protected, so a subclass can reach them only
    /// through the properties, not directly.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private bool                                            m_PsyGrabBeamActive                 = true;
    [BtmEditorLiveTweakData(@"PsyGrabBeamActive")]
    public bool PsyGrabBeamActive
    {
        get { return this.m_PsyGrabBeamActive; }
        set{ this.m_PsyGrabBeamActive = value; }
    }

    /// <summary>
    /// AnimationCurve is a reference type, and this field starts as null. The getter hands out the
    /// stored instance itself, so editing keys on the returned curve changes the table's curve, and
    /// any ShallowCopy of the table shares that same curve.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private AnimationCurve                                  m_PsyGrabBeamFadeCurve              = null;
    [BtmEditorLiveTweakData(@"PsyGrabBeamFadeCurve")]
    public AnimationCurve PsyGrabBeamFadeCurve
    {
        get { return this.m_PsyGrabBeamFadeCurve; }
        set{ this.m_PsyGrabBeamFadeCurve = value; }
    }

    [HideInInspector]
    [SerializeField]
    private float                                           m_PsyGrabBeamNumTrailItemPerCell     = 2f;
    [BtmEditorLiveTweakData(@"PsyGrabBeamNumTrailItemPerCell")]
    public float PsyGrabBeamNumTrailItemPerCell
    {
        get { return this.m_PsyGrabBeamNumTrailItemPerCell; }
        set{ this.m_PsyGrabBeamNumTrailItemPerCell = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_PsyGrabBeamShiftSpeed              = -0.15f;
    [BtmEditorLiveTweakData(@"PsyGrabBeamShiftSpeed")]
    public float PsyGrabBeamShiftSpeed
    {
        get { return this.m_PsyGrabBeamShiftSpeed; }
        set{ this.m_PsyGrabBeamShiftSpeed = value; }
    }

    [HideInInspector]
    [SerializeField]
    private Vector2                                         m_PsyGrabBeamMinMaxScale            = new Vector2(0.5f, 1.2f);
    [BtmEditorLiveTweakData(@"PsyGrabBeamMinMaxScale")]
    public Vector2 PsyGrabBeamMinMaxScale
    {
        get { return this.m_PsyGrabBeamMinMaxScale; }
        set{ this.m_PsyGrabBeamMinMaxScale = value; }
    }

    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_PsyGrabBeamMinMaxScaleOffset      = new Vector2(-0.2f, 0.2f);
    [BtmEditorLiveTweakData(@"PsyGrabBeamMinMaxScaleOffset")]
    public Vector2 PsyGrabBeamMinMaxScaleOffset
    {
        get { return this.m_PsyGrabBeamMinMaxScaleOffset; }
        set{ this.m_PsyGrabBeamMinMaxScaleOffset = value; }
    }

    [HideInInspector]
    [SerializeField]
    private Vector2                                         m_PsyGrabBeamMinMaxScaleOffsetSpeeds = new Vector2(1f, 10f);
    [BtmEditorLiveTweakData(@"PsyGrabBeamMinMaxScaleOffsetSpeeds")]
    public Vector2 PsyGrabBeamMinMaxScaleOffsetSpeeds
    {
        get { return this.m_PsyGrabBeamMinMaxScaleOffsetSpeeds; }
        set{ this.m_PsyGrabBeamMinMaxScaleOffsetSpeeds = value; }
    }

    [HideInInspector]
    [SerializeField]
    protected float m_cameraScreenSpeedTransition = 0.1f;
    [BtmEditorLiveTweakData(@"CameraScreenSpeedTransition")]
    public  float CameraScreenSpeedTransition
    {
        get { return this.m_cameraScreenSpeedTransition; }
        set{ this.m_cameraScreenSpeedTransition = value; }
    }


    /// <summary>
    /// The block timing values that follow default to 0.1, 0.5 or 0.2. Each is a separate
    /// serialized float, so equal defaults do not link them.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected float m_blockTimeFall = 0.1f;
    [BtmEditorLiveTweakData(@"BlockTimeFall")]
    public  float BlockTimeFall
    {
        get { return this.m_blockTimeFall; }
        set{ this.m_blockTimeFall = value; }
    }

    [SerializeField]
    [HideInInspector]
    protected float m_blockTimeWindFly = 0.5f;
    [BtmEditorLiveTweakData(@"BlockTimeWindFly")]
    public  float BlockTimeWindFly
    {
        get { return this.m_blockTimeWindFly; }
        set{ this.m_blockTimeWindFly = value; }
    }

    /// <summary>
    /// Defaults to 0.5, the same as BlockTimeWindFly, but independent of it.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_blockTimeMagnetFly = 0.5f;
    [BtmEditorLiveTweakData(@"BlockTimeMagnetFly")]
    public  float BlockTimeMagnetFly
    {
        get { return this.m_blockTimeMagnetFly; }
        set{ this.m_blockTimeMagnetFly = value; }
    }

    /// <summary>
    /// The two shake durations both default to 0.5 and are stored separately.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_blockTimeShake = 0.5f;
    [BtmEditorLiveTweakData(@"BlockTimeShake")]
    public  float BlockTimeShake
    {
        get { return this.m_blockTimeShake; }
        set{ this.m_blockTimeShake = value; }
    }

    [HideInInspector]
    [SerializeField]
    protected float m_blockTimeShakeAttracting = 0.5f;
    [BtmEditorLiveTweakData(@"BlockTimeShakeAttracting")]
    public  float BlockTimeShakeAttracting
    {
        get { return this.m_blockTimeShakeAttracting; }
        set{ this.m_blockTimeShakeAttracting = value; }
    }

    /// <summary>
    /// The frequency defaults to 20 and the amplitude below to 0.05. The slime shake fields further
    /// down use the same defaults in their own fields.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_blockFreqShake = 20f;
    [BtmEditorLiveTweakData(@"BlockFreqShake")]
    public  float BlockFreqShake
    {
        get { return this.m_blockFreqShake; }
        set{ this.m_blockFreqShake = value; }
    }

    [SerializeField]
    [HideInInspector]
    protected float m_blockAmplitudeShake = 0.05f;
    [BtmEditorLiveTweakData(@"BlockAmplitudeShake")]
    public  float BlockAmplitudeShake
    {
        get { return this.m_blockAmplitudeShake; }
        set{ this.m_blockAmplitudeShake = value; }
    }

    /// <summary>
    /// Defaults to 0.2. BlockTimeRejectAppearing below has the same default but is a separate
    /// value.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_blockTimeReject = 0.2f;
    [BtmEditorLiveTweakData(@"BlockTimeReject")]
    public  float BlockTimeReject
    {
        get { return this.m_blockTimeReject; }
        set{ this.m_blockTimeReject = value; }
    }

    /// <summary>
    /// The field name is spelled "Attrack", and that spelling is what assets store, so it has to
    /// stay as is unless saved data is migrated.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_blockTimeAttrackMouth = 0.5f;
    [BtmEditorLiveTweakData(@"BlockTimeAttrackMouth")]
    public  float BlockTimeAttrackMouth
    {
        get { return this.m_blockTimeAttrackMouth; }
        set{ this.m_blockTimeAttrackMouth = value; }
    }

    [SerializeField]
    [HideInInspector]
    protected float m_blockTimeRejectAppearing = 0.2f;
    [BtmEditorLiveTweakData(@"BlockTimeRejectAppearing")]
    public  float BlockTimeRejectAppearing
    {
        get { return this.m_blockTimeRejectAppearing; }
        set{ this.m_blockTimeRejectAppearing = value; }
    }

    /// <summary>
    /// Min and max are kept as two separate Vector2 fields here, (0.8, 0.8) and (1.1, 1.1), unlike
    /// the single-vector MinMax pairs elsewhere. Neither setter checks that min stays at or below
    /// max.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected Vector2 m_blockRejectingMinScale              = new Vector2(0.8f, 0.8f);
    [BtmEditorLiveTweakData(@"BlockRejectingMinScale")]
    public  Vector2 BlockRejectingMinScale
    {
        get { return this.m_blockRejectingMinScale; }
        set{ this.m_blockRejectingMinScale = value; }
    }

    [HideInInspector]
    [SerializeField]
    protected Vector2 m_blockRejectingMaxScale              = new Vector2(1.1f, 1.1f);
    [BtmEditorLiveTweakData(@"BlockRejectingMaxScale")]
    public  Vector2 BlockRejectingMaxScale
    {
        get { return this.m_blockRejectingMaxScale; }
        set{ this.m_blockRejectingMaxScale = value; }
    }

    /// <summary>
    /// Defaults to 10.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_blockRejectingScalesSpeed             = 10.0f;
    [BtmEditorLiveTweakData(@"BlockRejectingScalesSpeed")]
    public  float BlockRejectingScalesSpeed
    {
        get { return this.m_blockRejectingScalesSpeed; }
        set{ this.m_blockRejectingScalesSpeed = value; }
    }

    /// <summary>
    /// The hologram scale defaults to 0.7 and the alpha below to 0.5. Neither setter clamps its
    /// value.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_blockHologramScale = 0.7f;
    [BtmEditorLiveTweakData(@"BlockHologramScale")]
    public  float BlockHologramScale
    {
        get { return this.m_blockHologramScale; }
        set{ this.m_blockHologramScale = value; }
    }

    [HideInInspector]
    [SerializeField]
    protected float m_blockHologramAlpha = 0.5f;
    [BtmEditorLiveTweakData(@"BlockHologramAlpha")]
    public  float BlockHologramAlpha
    {
        get { return this.m_blockHologramAlpha; }
        set{ this.m_blockHologramAlpha = value; }
    }
    
    /// <summary>
    /// Starts as null. As with the other curves, the getter returns the shared instance, not a
    /// copy.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected AnimationCurve m_blockPeterRotationCurve = null;
    [BtmEditorLiveTweakData(@"BlockPeterRotationCurve")]
    public  AnimationCurve BlockPeterRotationCurve
    {
        get { return this.m_blockPeterRotationCurve; }
        set{ this.m_blockPeterRotationCurve = value; }
    }

    /// <summary>
    /// Defaults to 10. The amplitude below defaults to 0.5.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected float m_blockPeterRotationSpeed = 10.0f;
    [BtmEditorLiveTweakData(@"BlockPeterRotationSpeed")]
    public  float BlockPeterRotationSpeed
    {
        get { return this.m_blockPeterRotationSpeed; }
        set{ this.m_blockPeterRotationSpeed = value; }
    }

    [SerializeField]
    [HideInInspector]
    protected float m_blockPeterRotationAmplitude = 0.5f;
    [BtmEditorLiveTweakData(@"BlockPeterRotationAmplitude")]
    public  float BlockPeterRotationAmplitude
    {
        get { return this.m_blockPeterRotationAmplitude; }
        set{ this.m_blockPeterRotationAmplitude = value; }
    }

    /// <summary>
    /// A second curve, also null by default and independent of BlockPeterRotationCurve.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected AnimationCurve m_blockPeterPropagationCurve = null;
    [BtmEditorLiveTweakData(@"BlockPeterPropagationCurve")]
    public  AnimationCurve BlockPeterPropagationCurve
    {
        get { return this.m_blockPeterPropagationCurve; }
        set{ this.m_blockPeterPropagationCurve = value; }
    }

    /// <summary>
    /// Defaults to 1.0.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected float m_blockPeterPropagationSpeed = 1.0f;
    [BtmEditorLiveTweakData(@"BlockPeterPropagationSpeed")]
    public  float BlockPeterPropagationSpeed
    {
        get { return this.m_blockPeterPropagationSpeed; }
        set{ this.m_blockPeterPropagationSpeed = value; }
    }

    /// <summary>
    /// The recycler shake uses 25 and (0.09, 0.06). The fan shake fields further down have the same
    /// defaults but are stored separately.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected float m_blockRecyclerShakeSpeed = 25f;
    [BtmEditorLiveTweakData(@"BlockRecyclerShakeSpeed")]
    public  float BlockRecyclerShakeSpeed
    {
        get { return this.m_blockRecyclerShakeSpeed; }
        set{ this.m_blockRecyclerShakeSpeed = value; }
    }

    [HideInInspector]
    [SerializeField]
    protected Vector2 m_blockRecyclerShakeAmplitudeXY       = new Vector2(0.09f, 0.06f);
    [BtmEditorLiveTweakData(@"BlockRecyclerShakeAmplitudeXY")]
    public  Vector2 BlockRecyclerShakeAmplitudeXY
    {
        get { return this.m_blockRecyclerShakeAmplitudeXY; }
        set{ this.m_blockRecyclerShakeAmplitudeXY = value; }
    }

    /// <summary>
    /// Defaults to 0.7.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_blockRecyclerTransformTime = 0.7f;
    [BtmEditorLiveTweakData(@"BlockRecyclerTransformTime")]
    public  float BlockRecyclerTransformTime
    {
        get { return this.m_blockRecyclerTransformTime; }
        set{ this.m_blockRecyclerTransformTime = value; }
    }

    /// <summary>
    /// A private float defaulting to 0.5. Its setter below enforces a floor of 0.1, but that floor
    /// applies only to writes through the property; a value loaded from an asset is placed in the
    /// field as saved.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private float m_slimeTimePivoting               = 0.5f;
    [BtmEditorLiveTweakData(@"SlimeTimePivoting")]
    public  float SlimeTimePivoting
    {
        get { return this.m_slimeTimePivoting; }
        // This setter works in two steps. First it skips the write when the value is unchanged.
        // Then it stores the value and raises anything at or below 0.1 to 0.1. For example,
        // setting 0.3 stores 0.3, while setting 0 or -2 stores 0.1.
        set
        {
            // The comparison is exact float equality. If the field already holds a value loaded
            // from an asset below 0.1, such as 0.05, then assigning 0.05 again matches it, and the
            // value stays at 0.05 because the clamp is skipped.
            if ( value != this.m_slimeTimePivoting )
            {
                this.m_slimeTimePivoting = value;
                // The test is <= rather than <, so 0.1 itself is reassigned to 0.1. That leaves
                // the result the same, and anything above 0.1, such as 0.11, is kept.
                if ( this.m_slimeTimePivoting <= 0.1f )
                {
                    this.m_slimeTimePivoting = 0.1f;
                }
            }
        }
    }

    [HideInInspector]
    [SerializeField]
    private float m_slimeAnimSpeedPivoting          = 2.0f;
    [BtmEditorLiveTweakData(@"SlimeAnimSpeedPivoting")]
    public  float SlimeAnimSpeedPivoting
    {
        get { return this.m_slimeAnimSpeedPivoting; }
        set{ this.m_slimeAnimSpeedPivoting = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float m_slimeAnimSpeedWalking           = 1.0f;
    [BtmEditorLiveTweakData(@"SlimeAnimSpeedWalking")]
    public  float SlimeAnimSpeedWalking
    {
        get { return this.m_slimeAnimSpeedWalking; }
        set{ this.m_slimeAnimSpeedWalking = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float m_SlimeAnimSpeedReception          = 1.0f;
    [BtmEditorLiveTweakData(@"SlimeAnimSpeedReception")]
    public  float SlimeAnimSpeedReception
    {
        get { return this.m_SlimeAnimSpeedReception; }
        set{ this.m_SlimeAnimSpeedReception = value; }
    }

    /// <summary>
    /// Defaults to (2, 2). The setter below stores the absolute value of each component.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Vector2 m_slimeMaxVelocity              = new Vector2(2.0f, 2.0f);
    [BtmEditorLiveTweakData(@"SlimeMaxVelocity")]
    public  Vector2 SlimeMaxVelocity
    {
        get { return this.m_slimeMaxVelocity; }
        // The setter writes the incoming vector first, then flips the sign of any negative
        // component. For example, (-3, 1.5) is stored as (3, 1.5), and (-1, -4) is stored as (1,
        // 4).
        set
        {
            // Unity's Vector2 inequality treats vectors within a tiny tolerance as equal. A new
            // value that is almost identical to the stored one is therefore ignored, and the
            // stored value stays as it was.
            if ( value != m_slimeMaxVelocity )
            {
                this.m_slimeMaxVelocity = value;
                if ( this.m_slimeMaxVelocity.x < 0.0f )
                {
                    // This in-place write compiles only because m_slimeMaxVelocity is a field. The
                    // same statement through a property returning a Vector2 would be a compile
                    // error. Multiplying a negative component by -1 makes it positive.
                    this.m_slimeMaxVelocity.x *= -1.0f;
                }
                if ( this.m_slimeMaxVelocity.y < 0.0f )
                {
                    this.m_slimeMaxVelocity.y *= -1.0f;
                }
            }
        }
    }

    /// <summary>
    /// Defaults to (2, 1). Unlike SlimeMaxVelocity, this setter keeps negative components as given.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Vector2 m_slimeDrag                     = new Vector2(2.0f, 1.0f);
    [BtmEditorLiveTweakData(@"SlimeDrag")]
    public  Vector2 SlimeDrag
    {
        get { return this.m_slimeDrag; }
        set{ this.m_slimeDrag = value; }
    }

    /// <summary>
    /// The default y is negative, (2, -1). This setter stores the vector unchanged, signs included,
    /// so the absolute-value rule of SlimeMaxVelocity does not apply here.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Vector2 m_slimeAcceleration             = new Vector2(2.0f, -1.0f);
    [BtmEditorLiveTweakData(@"SlimeAcceleration")]
    public  Vector2 SlimeAcceleration
    {
        get { return this.m_slimeAcceleration; }
        set{ this.m_slimeAcceleration = value; }
    }

    /// <summary>
    /// The slime shake values (0.5, 20, 0.05) mirror the block shake defaults but are separate
    /// protected fields.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_slimeTimeShake = 0.5f;
    [BtmEditorLiveTweakData(@"SlimeTimeShake")]
    public  float SlimeTimeShake
    {
        get { return this.m_slimeTimeShake; }
        set{ this.m_slimeTimeShake = value; }
    }

    [HideInInspector]
    [SerializeField]
    protected float m_slimeFreqShake = 20f;
    [BtmEditorLiveTweakData(@"SlimeFreqShake")]
    public  float SlimeFreqShake
    {
        get { return this.m_slimeFreqShake; }
        set{ this.m_slimeFreqShake = value; }
    }

    [HideInInspector]
    [SerializeField]
    protected float m_slimeAmplitudeShake = 0.05f;
    [BtmEditorLiveTweakData(@"SlimeAmplitudeShake")]
    public  float SlimeAmplitudeShake
    {
        get { return this.m_slimeAmplitudeShake; }
        set{ this.m_slimeAmplitudeShake = value; }
    }

    /// <summary>
    /// Defaults to 0.01, a much smaller default than BlockTimeReject.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private float m_canonTimeReject                 = 0.01f;
    [BtmEditorLiveTweakData(@"CanonTimeReject")]
    public  float CanonTimeReject
    {
        get { return this.m_canonTimeReject; }
        set{ this.m_canonTimeReject = value; }
    }

    /// <summary>
    /// The canon trail group starts with a null fade curve, followed by the same five trail values
    /// and defaults as the PsyGrabBeam group.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private AnimationCurve              m_canonFadeCurve           = null;
    [BtmEditorLiveTweakData(@"CanonFadeCurve")]
    public  AnimationCurve CanonFadeCurve
    {
        get { return this.m_canonFadeCurve; }
        set{ this.m_canonFadeCurve = value; }
    }

    [HideInInspector]
    [SerializeField]
    private float                                           m_canonNumTrailItemPerCell   = 2f;
    [BtmEditorLiveTweakData(@"CanonNumTrailItemPerCell")]
    public  float CanonNumTrailItemPerCell
    {
        get { return this.m_canonNumTrailItemPerCell; }
        set{ this.m_canonNumTrailItemPerCell = value; }
    }

    [HideInInspector]
    [SerializeField]
    private float                                           m_canonShiftSpeed                  = -0.15f;
    [BtmEditorLiveTweakData(@"CanonShiftSpeed")]
    public  float CanonShiftSpeed
    {
        get { return this.m_canonShiftSpeed; }
        set{ this.m_canonShiftSpeed = value; }
    }

    /// <summary>
    /// Defaults to (0.5, 1.2). The setter does not check order or range.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private Vector2                                         m_canonMinMaxScale                 = new Vector2(0.5f, 1.2f);
    [BtmEditorLiveTweakData(@"CanonMinMaxScale")]
    public  Vector2 CanonMinMaxScale
    {
        get { return this.m_canonMinMaxScale; }
        set{ this.m_canonMinMaxScale = value; }
    }

    [HideInInspector]
    [SerializeField]
    private Vector2                                         m_canonMinMaxScaleOffset          = new Vector2(-0.2f, 0.2f);
    [BtmEditorLiveTweakData(@"CanonMinMaxScaleOffset")]
    public  Vector2 CanonMinMaxScaleOffset
    {
        get { return this.m_canonMinMaxScaleOffset; }
        set{ this.m_canonMinMaxScaleOffset = value; }
    }

    [HideInInspector]
    [SerializeField]
    private Vector2                                         m_canonMinMaxScaleOffsetSpeeds     = new Vector2(1f, 10f);
    [BtmEditorLiveTweakData(@"CanonMinMaxScaleOffsetSpeeds")]
    public  Vector2 CanonMinMaxScaleOffsetSpeeds
    {
        get { return this.m_canonMinMaxScaleOffsetSpeeds; }
        set{ this.m_canonMinMaxScaleOffsetSpeeds = value; }
    }

    /// <summary>
    /// The magnet group has the five trail values but no fade curve field, unlike the PsyGrabBeam,
    /// canon, slime recycler, block collector, wind and cleaner groups.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private float m_MagnetNumTrailItemPerCell          = 2f;
    [BtmEditorLiveTweakData(@"MagnetNumTrailItemPerCell")]
    public  float MagnetNumTrailItemPerCell
    {
        get { return this.m_MagnetNumTrailItemPerCell; }
        set{ this.m_MagnetNumTrailItemPerCell = value; }
    }

    [HideInInspector]
    [SerializeField]
    private float                                           m_MagnetShiftSpeed                 = -0.15f;
    [BtmEditorLiveTweakData(@"MagnetShiftSpeed")]
    public  float MagnetShiftSpeed
    {
        get { return this.m_MagnetShiftSpeed; }
        set{ this.m_MagnetShiftSpeed = value; }
    }

    /// <summary>
    /// Defaults to (0.5, 1.2). The offset below defaults to (-0.2, 0.2) and the offset speeds to
    /// (1, 10).
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private Vector2                                         m_MagnetMinMaxScale                = new Vector2(0.5f, 1.2f);
    [BtmEditorLiveTweakData(@"MagnetMinMaxScale")]
    public  Vector2 MagnetMinMaxScale
    {
        get { return this.m_MagnetMinMaxScale; }
        set{ this.m_MagnetMinMaxScale = value; }
    }

    [HideInInspector]
    [SerializeField]
    private Vector2                                         m_MagnetMinMaxScaleOffset         = new Vector2(-0.2f, 0.2f);
    [BtmEditorLiveTweakData(@"MagnetMinMaxScaleOffset")]
    public  Vector2 MagnetMinMaxScaleOffset
    {
        get { return this.m_MagnetMinMaxScaleOffset; }
        set{ this.m_MagnetMinMaxScaleOffset = value; }
    }

    [HideInInspector]
    [SerializeField]
    private Vector2                                         m_MagnetMinMaxScaleOffsetSpeeds    = new Vector2(1f, 10f);
    [BtmEditorLiveTweakData(@"MagnetMinMaxScaleOffsetSpeeds")]
    public  Vector2 MagnetMinMaxScaleOffsetSpeeds
    {
        get { return this.m_MagnetMinMaxScaleOffsetSpeeds; }
        set{ this.m_MagnetMinMaxScaleOffsetSpeeds = value; }
    }

    /// <summary>
    /// The pipe values default to 0.05 and 1.1.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private float m_pipeTimeMove            = 0.05f;
    [BtmEditorLiveTweakData(@"PipeTimeMove")]
    public  float PipeTimeMove
    {
        get { return this.m_pipeTimeMove; }
        set{ this.m_pipeTimeMove = value; }
    }

    [HideInInspector]
    [SerializeField]
    private float m_pipeScaleMove           = 1.1f;
    [BtmEditorLiveTweakData(@"PipeScaleMove")]
    public  float PipeScaleMove
    {
        get { return this.m_pipeScaleMove; }
        set{ this.m_pipeScaleMove = value; }
    }

    /// <summary>
    /// The slime recycler group has one extra value compared with the other trail groups:
    /// SlimeRecyclerCircleTrailEndOffset, which defaults to 0.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private AnimationCurve m_slimeRecyclerFadeCurve         = null;
    [BtmEditorLiveTweakData(@"SlimeRecyclerFadeCurve")]
    public  AnimationCurve SlimeRecyclerFadeCurve
    {
        get { return this.m_slimeRecyclerFadeCurve; }
        set{ this.m_slimeRecyclerFadeCurve = value; }
    }
    
    [HideInInspector]
    [SerializeField]
    private float                                           m_slimeRecyclerCircleTrailEndOffset  = 0f;
    [BtmEditorLiveTweakData(@"SlimeRecyclerCircleTrailEndOffset")]
    public  float SlimeRecyclerCircleTrailEndOffset
    {
        get { return this.m_slimeRecyclerCircleTrailEndOffset; }
        set{ this.m_slimeRecyclerCircleTrailEndOffset = value; }
    }

    /// <summary>
    /// Defaults to 2, as in the other trail groups.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private float                                           m_slimeRecyclerNumTrailItemPerCell   = 2f;
    [BtmEditorLiveTweakData(@"SlimeRecyclerNumTrailItemPerCell")]
    public  float SlimeRecyclerNumTrailItemPerCell
    {
        get { return this.m_slimeRecyclerNumTrailItemPerCell; }
        set{ this.m_slimeRecyclerNumTrailItemPerCell = value; }
    }

    [HideInInspector]
    [SerializeField]
    private float                                           m_slimeRecyclerShiftSpeed          = -0.15f;
    [BtmEditorLiveTweakData(@"SlimeRecyclerShiftSpeed")]
    public  float SlimeRecyclerShiftSpeed
    {
        get { return this.m_slimeRecyclerShiftSpeed; }
        set{ this.m_slimeRecyclerShiftSpeed = value; }
    }

    /// <summary>
    /// Defaults to (0.5, 1.2), stored without checks.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private Vector2                                         m_slimeRecyclerMinMaxScale         = new Vector2(0.5f, 1.2f);
    [BtmEditorLiveTweakData(@"SlimeRecyclerMinMaxScale")]
    public  Vector2 SlimeRecyclerMinMaxScale
    {
        get { return this.m_slimeRecyclerMinMaxScale; }
        set{ this.m_slimeRecyclerMinMaxScale = value; }
    }

    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_slimeRecyclerMinMaxScaleOffset   = new Vector2(-0.2f, 0.2f);
    [BtmEditorLiveTweakData(@"SlimeRecyclerMinMaxScaleOffset")]
    public  Vector2 SlimeRecyclerMinMaxScaleOffset
    {
        get { return this.m_slimeRecyclerMinMaxScaleOffset; }
        set{ this.m_slimeRecyclerMinMaxScaleOffset = value; }
    }

    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_slimeRecyclerMinMaxScaleOffsetSpeeds = new Vector2(1f, 10f);
    [BtmEditorLiveTweakData(@"SlimeRecyclerMinMaxScaleOffsetSpeeds")]
    public  Vector2 SlimeRecyclerMinMaxScaleOffsetSpeeds
    {
        get { return this.m_slimeRecyclerMinMaxScaleOffsetSpeeds; }
        set{ this.m_slimeRecyclerMinMaxScaleOffsetSpeeds = value; }
    }

    /// <summary>
    /// The fan shake values have the same defaults as the recycler shake, 25 and (0.09, 0.06), but
    /// are independent of them.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected float     m_blockFanShakeSpeed                = 25f;
    [BtmEditorLiveTweakData(@"BlockFanShakeSpeed")]
    public  float BlockFanShakeSpeed
    {
        get { return this.m_blockFanShakeSpeed; }
        set{ this.m_blockFanShakeSpeed = value; }
    }

    [SerializeField]
    [HideInInspector]
    protected Vector2   m_blockFanShakeAmplitudeXY          = new Vector2(0.09f, 0.06f);
    [BtmEditorLiveTweakData(@"BlockFanShakeAmplitudeXY")]
    public  Vector2 BlockFanShakeAmplitudeXY
    {
        get { return this.m_blockFanShakeAmplitudeXY; }
        set{ this.m_blockFanShakeAmplitudeXY = value; }
    }

    /// <summary>
    /// The block collector group follows the same layout and defaults as the canon group: a null
    /// curve, then the five trail values.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private AnimationCurve                              m_BlockCollectorFadeCurve                   = null;
    [BtmEditorLiveTweakData(@"BlockCollectorFadeCurve")]
    public  AnimationCurve BlockCollectorFadeCurve
    {
        get { return this.m_BlockCollectorFadeCurve; }
        set{ this.m_BlockCollectorFadeCurve = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_BlockCollectorNumTrailItemPerCell  = 2f;
    [BtmEditorLiveTweakData(@"BlockCollectorNumTrailItemPerCell")]
    public  float BlockCollectorNumTrailItemPerCell
    {
        get { return this.m_BlockCollectorNumTrailItemPerCell; }
        set{ this.m_BlockCollectorNumTrailItemPerCell = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_BlockCollectorShiftSpeed          = -0.15f;
    [BtmEditorLiveTweakData(@"BlockCollectorShiftSpeed")]
    public  float BlockCollectorShiftSpeed
    {
        get { return this.m_BlockCollectorShiftSpeed; }
        set{ this.m_BlockCollectorShiftSpeed = value; }
    }

    /// <summary>
    /// Defaults to (0.5, 1.2).
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_BlockCollectorMinMaxScale         = new Vector2(0.5f, 1.2f);
    [BtmEditorLiveTweakData(@"BlockCollectorMinMaxScale")]
    public  Vector2 BlockCollectorMinMaxScale
    {
        get { return this.m_BlockCollectorMinMaxScale; }
        set{ this.m_BlockCollectorMinMaxScale = value; }
    }

    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_BlockCollectorMinMaxScaleOffset   = new Vector2(-0.2f, 0.2f);
    [BtmEditorLiveTweakData(@"BlockCollectorMinMaxScaleOffset")]
    public  Vector2 BlockCollectorMinMaxScaleOffset
    {
        get { return this.m_BlockCollectorMinMaxScaleOffset; }
        set{ this.m_BlockCollectorMinMaxScaleOffset = value; }
    }

    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_BlockCollectorMinMaxScaleOffsetSpeeds = new Vector2(1f, 10f);
    [BtmEditorLiveTweakData(@"BlockCollectorMinMaxScaleOffsetSpeeds")]
    public  Vector2 BlockCollectorMinMaxScaleOffsetSpeeds
    {
        get { return this.m_BlockCollectorMinMaxScaleOffsetSpeeds; }
        set{ this.m_BlockCollectorMinMaxScaleOffsetSpeeds = value; }
    }

    /// <summary>
    /// Defaults to true.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private bool                                            m_bUseMouthAttractionCurves         = true;
    [BtmEditorLiveTweakData(@"UseMouthAttractionCurves")]
    public  bool UseMouthAttractionCurves
    {
        get { return this.m_bUseMouthAttractionCurves; }
        set{ this.m_bUseMouthAttractionCurves = value; }
    }

    /// <summary>
    /// Unlike the other curve fields, the two mouth curves start as new AnimationCurve() instances
    /// with no keys rather than null. The field name uses the spelling "Attractop", which is the
    /// name assets store, while the property and its key use "Attraction".
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private AnimationCurve                                  m_mouthAttractopScaleCurve          = new AnimationCurve();
    [BtmEditorLiveTweakData(@"MouthAttractionScaleCurve")]
    public  AnimationCurve MouthAttractionScaleCurve
    {
        get { return this.m_mouthAttractopScaleCurve; }
        set{ this.m_mouthAttractopScaleCurve = value; }
    }

    /// <summary>
    /// Also starts as a keyless curve. The getter returns the same instance each time, so edits to
    /// it persist on the table.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private AnimationCurve                                  m_mouthAttractopSpeedCurve          = new AnimationCurve();
    [BtmEditorLiveTweakData(@"MouthAttractionSpeedCurve")]
    public  AnimationCurve MouthAttractionSpeedCurve
    {
        get { return this.m_mouthAttractopSpeedCurve; }
        set{ this.m_mouthAttractopSpeedCurve = value; }
    }


    /// <summary>
    /// The laser values default to 0.5 for width and 10 for UV scale, scroll speed and both scale
    /// speeds. All are plain pass-through floats.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private float                                           m_laserTrailWidth                   = 0.5f;
    [BtmEditorLiveTweakData(@"LaserTrailWidth")]
    public  float LaserTrailWidth
    {
        get { return this.m_laserTrailWidth; }
        set{ this.m_laserTrailWidth = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_laserTrailUvScale                 = 10f;
    [BtmEditorLiveTweakData(@"LaserTrailUvScale")]
    public  float LaserTrailUvScale
    {
        get { return this.m_laserTrailUvScale; }
        set{ this.m_laserTrailUvScale = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_laserScrollSpeed                  = 10f;
    [BtmEditorLiveTweakData(@"LaserScrollSpeed")]
    public  float LaserScrollSpeed
    {
        get { return this.m_laserScrollSpeed; }
        set{ this.m_laserScrollSpeed = value; }
    }

    /// <summary>
    /// The appear and disappear speeds are separate fields, even though both default to 10.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private float                                           m_laserScaleSpeedAppearing          = 10f;
    [BtmEditorLiveTweakData(@"LaserScaleSpeedAppearing")]
    public  float LaserScaleSpeedAppearing
    {
        get { return this.m_laserScaleSpeedAppearing; }
        set{ this.m_laserScaleSpeedAppearing = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_laserScaleSpeedDisappearing       = 10f;
    [BtmEditorLiveTweakData(@"LaserScaleSpeedDisappearing")]
    public  float LaserScaleSpeedDisappearing
    {
        get { return this.m_laserScaleSpeedDisappearing; }
        set{ this.m_laserScaleSpeedDisappearing = value; }
    }



    /// <summary>
    /// The wind group adds trail width and UV scale on top of the usual fade curve and five trail
    /// values. The curve starts as null.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private AnimationCurve m_windFadeCurve = null;
    [BtmEditorLiveTweakData(@"WindFadeCurve")]
    public  AnimationCurve WindFadeCurve
    {
        get { return this.m_windFadeCurve; }
        set{ this.m_windFadeCurve = value; }
    }

    [HideInInspector]
    [SerializeField]
    private float                                           m_WindNumTrailItemPerCell          = 2f;
    [BtmEditorLiveTweakData(@"WindNumTrailItemPerCell")]
    public  float WindNumTrailItemPerCell
    {
        get { return this.m_WindNumTrailItemPerCell; }
        set{ this.m_WindNumTrailItemPerCell = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_WindShiftSpeed                   = -0.15f;
    [BtmEditorLiveTweakData(@"WindShiftSpeed")]
    public  float WindShiftSpeed
    {
        get { return this.m_WindShiftSpeed; }
        set{ this.m_WindShiftSpeed = value; }
    }

    /// <summary>
    /// Defaults to (0.5, 1.2).
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_WindMinMaxScale                  = new Vector2(0.5f, 1.2f);
    [BtmEditorLiveTweakData(@"WindMinMaxScale")]
    public  Vector2 WindMinMaxScale
    {
        get { return this.m_WindMinMaxScale; }
        set{ this.m_WindMinMaxScale = value; }
    }

    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_WindMinMaxScaleOffset            = new Vector2(-0.2f, 0.2f);
    [BtmEditorLiveTweakData(@"WindMinMaxScaleOffset")]
    public  Vector2 WindMinMaxScaleOffset
    {
        get { return this.m_WindMinMaxScaleOffset; }
        set{ this.m_WindMinMaxScaleOffset = value; }
    }

    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_WindMinMaxScaleOffsetSpeeds      = new Vector2(1f, 10f);
    [BtmEditorLiveTweakData(@"WindMinMaxScaleOffsetSpeeds")]
    public  Vector2 WindMinMaxScaleOffsetSpeeds
    {
        get { return this.m_WindMinMaxScaleOffsetSpeeds; }
        set{ this.m_WindMinMaxScaleOffsetSpeeds = value; }
    }

    /// <summary>
    /// The name is spelled "Witdh" in the field, the property and the key alike. It defaults to 1,
    /// and the UV scale below defaults to 1.5.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private float                                           m_windTrailWitdh                   = 1f;
    [BtmEditorLiveTweakData(@"WindTrailWitdh")]
    public  float WindTrailWitdh
    {
        get { return this.m_windTrailWitdh; }
        set{ this.m_windTrailWitdh = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_windTrailUvScale                 = 1.5f;
    [BtmEditorLiveTweakData(@"WindTrailUvScale")]
    public  float WindTrailUvScale
    {
        get { return this.m_windTrailUvScale; }
        set{ this.m_windTrailUvScale = value; }
    }

    /// <summary>
    /// The elec values default to 1 and 8 for width and UV scale, and 40 for both scale speeds.
    /// Unlike the wind group, there are no fade curve or trail count fields.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private float                                           m_elecTrailWitdh                   = 1f;
    [BtmEditorLiveTweakData(@"ElecTrailWitdh")]
    public  float ElecTrailWitdh
    {
        get { return this.m_elecTrailWitdh; }
        set{ this.m_elecTrailWitdh = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_elecTrailUvScale                 = 8f;
    [BtmEditorLiveTweakData(@"ElecTrailUvScale")]
    public  float ElecTrailUvScale
    {
        get { return this.m_elecTrailUvScale; }
        set{ this.m_elecTrailUvScale = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_elecScaleSpeedAppearing          = 40f;
    [BtmEditorLiveTweakData(@"ElecScaleSpeedAppearing")]
    public  float ElecScaleSpeedAppearing
    {
        get { return this.m_elecScaleSpeedAppearing; }
        set{ this.m_elecScaleSpeedAppearing = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_elecScaleSpeedDisappearing       = 40f;
    [BtmEditorLiveTweakData(@"ElecScaleSpeedDisappearing")]
    public  float ElecScaleSpeedDisappearing
    {
        get { return this.m_elecScaleSpeedDisappearing; }
        set{ this.m_elecScaleSpeedDisappearing = value; }
    }

    /// <summary>
    /// The cleaner group repeats the null curve and the five trail values with the shared defaults.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private AnimationCurve m_cleanerFadeCurve = null;
    [BtmEditorLiveTweakData(@"CleanerFadeCurve")]
    public  AnimationCurve CleanerFadeCurve
    {
        get { return this.m_cleanerFadeCurve; }
        set{ this.m_cleanerFadeCurve = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_cleanerNumTrailItemPerCell       = 2f;
    [BtmEditorLiveTweakData(@"CleanerNumTrailItemPerCell")]
    public  float CleanerNumTrailItemPerCell
    {
        get { return this.m_cleanerNumTrailItemPerCell; }
        set{ this.m_cleanerNumTrailItemPerCell = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float                                           m_cleanerShiftSpeed                = -0.15f;
    [BtmEditorLiveTweakData(@"CleanerShiftSpeed")]
    public  float CleanerShiftSpeed
    {
        get { return this.m_cleanerShiftSpeed; }
        set{ this.m_cleanerShiftSpeed = value; }
    }

    /// <summary>
    /// Defaults to (0.5, 1.2). The offset defaults to (-0.2, 0.2) and the offset speeds to (1, 10).
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_cleanerMinMaxScale               = new Vector2(0.5f, 1.2f);
    [BtmEditorLiveTweakData(@"CleanerMinMaxScale")]
    public  Vector2 CleanerMinMaxScale
    {
        get { return this.m_cleanerMinMaxScale; }
        set{ this.m_cleanerMinMaxScale = value; }
    }

    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_cleanerMinMaxScaleOffset         = new Vector2(-0.2f, 0.2f);
    [BtmEditorLiveTweakData(@"CleanerMinMaxScaleOffset")]
    public  Vector2 CleanerMinMaxScaleOffset
    {
        get { return this.m_cleanerMinMaxScaleOffset; }
        set{ this.m_cleanerMinMaxScaleOffset = value; }
    }

    [SerializeField]
    [HideInInspector]
    private Vector2                                         m_cleanerMinMaxScaleOffsetSpeeds   = new Vector2(1f, 10f);
    [BtmEditorLiveTweakData(@"CleanerMinMaxScaleOffsetSpeeds")]
    public  Vector2 CleanerMinMaxScaleOffsetSpeeds
    {
        get { return this.m_cleanerMinMaxScaleOffsetSpeeds; }
        set{ this.m_cleanerMinMaxScaleOffsetSpeeds = value; }
    }

    /// <summary>
    /// Defaults to 0.5.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private float                                           m_cleanerInventorySlotCleanTime     = 0.5f;
    [BtmEditorLiveTweakData(@"CleanerInventorySlotCleanTime")]
    public  float CleanerInventorySlotCleanTime
    {
        get { return this.m_cleanerInventorySlotCleanTime; }
        set{ this.m_cleanerInventorySlotCleanTime = value; }
    }

    /// <summary>
    /// Defaults to 1.0. Nothing here prevents zero or negative values.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private float                                           m_musicCrossFadeTime     = 1.0f;
    [BtmEditorLiveTweakData(@"MusicCrossFadeTime")]
    public  float MusicCrossFadeTime
    {
        get { return this.m_musicCrossFadeTime; }
        set{ this.m_musicCrossFadeTime = value; }
    }

    /// <summary>
    /// Defaults to 0.2.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private float m_groupBlinkTime = 0.2f;
    [BtmEditorLiveTweakData(@"GroupBlinkTime")]
    public  float GroupBlinkTime
    {
        get { return this.m_groupBlinkTime; }
        set{ this.m_groupBlinkTime = value; }
    }

    /// <summary>
    /// The door item shake values default to 60 for speed and 0.02 for amplitude. The bool below
    /// defaults to true.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private float m_doorItemShakeSpeed                      = 60.0f;
    [BtmEditorLiveTweakData(@"DoorItemShakeSpeed")]
    public  float DoorItemShakeSpeed
    {
        get { return this.m_doorItemShakeSpeed; }
        set{ this.m_doorItemShakeSpeed = value; }
    }

    [SerializeField]
    [HideInInspector]
    private float m_doorItemShakeAmplitude                  = 0.02f;
    [BtmEditorLiveTweakData(@"DoorItemShakeAmplitude")]
    public  float DoorItemShakeAmplitude
    {
        get { return this.m_doorItemShakeAmplitude; }
        set{ this.m_doorItemShakeAmplitude = value; }
    }

    [SerializeField]
    [HideInInspector]
    private bool m_DoorItemShakeAlongDir                    = true;
    [BtmEditorLiveTweakData(@"DoorItemShakeAlongDir")]
    public  bool DoorItemShakeAlongDir
    {
        get { return this.m_DoorItemShakeAlongDir; }
        set{ this.m_DoorItemShakeAlongDir = value; }
    }

    /// <summary>
    /// Defaults to true.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected bool m_switchIconFeedbackPlayWhenSwitchActive = true;
    [BtmEditorLiveTweakData(@"SwitchIconFeedbackPlayWhenSwitchActive")]
    public  bool SwitchIconFeedbackPlayWhenSwitchActive
    {
        get { return this.m_switchIconFeedbackPlayWhenSwitchActive; }
        set{ this.m_switchIconFeedbackPlayWhenSwitchActive = value; }
    }


    /// <summary>
    /// The field's type is the nested enum declared near the end of the class, and its default is
    /// Circle. Unity saves enum fields as their integer value.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected eSwitchIconBlinkType m_switchIconBlinkType = eSwitchIconBlinkType.Circle;
    [BtmEditorLiveTweakData(@"SwitchIconBlinkType")]
    public  eSwitchIconBlinkType SwitchIconBlinkType
    {
        get { return this.m_switchIconBlinkType; }
        set{ this.m_switchIconBlinkType = value; }
    }


    /// <summary>
    /// Defaults to (0, 1). The setter accepts values outside that range.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected Vector2 m_switchIconGlowMinMaxAlpha = new Vector2(0f, 1f);
    [BtmEditorLiveTweakData(@"SwitchIconGlowMinMaxAlpha")]
    public  Vector2 SwitchIconGlowMinMaxAlpha
    {
        get { return this.m_switchIconGlowMinMaxAlpha; }
        set{ this.m_switchIconGlowMinMaxAlpha = value; }
    }

    /// <summary>
    /// The glow speed defaults to 5 and the offset below to 100. Both are stored without checks.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_switchIconGlowSpeed = 5f;
    [BtmEditorLiveTweakData(@"SwitchIconGlowSpeed")]
    public  float SwitchIconGlowSpeed
    {
        get { return this.m_switchIconGlowSpeed; }
        set{ this.m_switchIconGlowSpeed = value; }
    }

    [HideInInspector]
    [SerializeField]
    protected float m_switchIconGlowOffsetBetweenIDs = 100f;
    [BtmEditorLiveTweakData(@"SwitchIconGlowOffsetBetweenIDs")]
    public  float SwitchIconGlowOffsetBetweenIDs
    {
        get { return this.m_switchIconGlowOffsetBetweenIDs; }
        set{ this.m_switchIconGlowOffsetBetweenIDs = value; }
    }

    /// <summary>
    /// Defaults to 1.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected float m_switchActivatedBlockBlinkTime = 1f;
    [BtmEditorLiveTweakData(@"SwitchActivatedBlockBlinkTime")]
    public  float SwitchActivatedBlockBlinkTime
    {
        get { return this.m_switchActivatedBlockBlinkTime; }
        set{ this.m_switchActivatedBlockBlinkTime = value; }
    }

    /// <summary>
    /// Although it is initialized with the integer literal 10, the field is a float, so the value
    /// is converted to 10f and fractional values can also be stored.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected float m_switchActivatedBlockBlinkNum = 10;
    [BtmEditorLiveTweakData(@"SwitchActivatedBlockBlinkNum")]
    public  float SwitchActivatedBlockBlinkNum
    {
        get { return this.m_switchActivatedBlockBlinkNum; }
        set{ this.m_switchActivatedBlockBlinkNum = value; }
    }

    /// <summary>
    /// Defaults to 0.01.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private float m_switchLinkFeedbackSpeedBetweenScreen    = 0.01f;
    [BtmEditorLiveTweakData(@"SwitchLinkFeedbackSpeedBetweenScreen")]
    public  float SwitchLinkFeedbackSpeedBetweenScreen
    {
        get { return this.m_switchLinkFeedbackSpeedBetweenScreen; }
        set{ this.m_switchLinkFeedbackSpeedBetweenScreen = value; }
    }

    /// <summary>
    /// Defaults to true.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private bool m_bSwitchLinkFeedbackActivated = true;
    [BtmEditorLiveTweakData(@"SwitchLinkFeedbackActivated")]
    public  bool SwitchLinkFeedbackActivated
    {
        get { return this.m_bSwitchLinkFeedbackActivated; }
        set{ this.m_bSwitchLinkFeedbackActivated = value; }
    }

    /// <summary>
    /// These asset references are public fields with no property or tweak key. They show in the
    /// Inspector, default to null, and are returned to callers exactly as assigned.
    /// </summary>
    [SerializeField]
    public BtmBlockPalette m_defaultBlockPalette             = null;
    [SerializeField]
    public BackgroundPalette m_defaultBackgroundPalette      = null;

    [SerializeField]
    public  BtmLevelChapters m_defaultChapters              = null;

    /// <summary>
    /// Another public reference, null by default. Code reads and writes it directly.
    /// </summary>
    [SerializeField]
    public BtmTickManagerSettings m_tickManagerSetting      = null;

    /// <summary>
    /// This public field breaks the m_ naming used by its neighbours. Assets store it as
    /// achievements, so a rename would drop the assigned table.
    /// </summary>
    [SerializeField]
    public  AchievementTable    achievements                = null;
    
    /// <summary>
    /// Reads BtmMain.Instance.GameplayTable on every access and caches nothing here. Callers
    /// therefore always get whatever table that object holds at the time of the call.
    /// </summary>
    public static BtmGameplayTable Current
    {
        get { return BtmMain.Instance.GameplayTable; }
    }


    /// <summary>
    /// A public field defaulting to Manhattan, accessed directly with no property or tweak key.
    /// </summary>
    public Algorithms.HeuristicFormula PathFindHeuristicFormula = Algorithms.HeuristicFormula.Manhattan;

    /// <summary>
    /// The enum is nested, so code outside this class refers to it as
    /// BtmGameplayTable.eSwitchIconBlinkType; inside the class the short name is enough.
    /// </summary>
    public enum eSwitchIconBlinkType
    {
        /// <summary>
        /// Circle is pinned to 0 and Glow takes 1 implicitly. Saved assets hold these integers, so
        /// inserting a member before Glow would renumber it and change what existing data means.
        /// </summary>
        Circle = 0,
        Glow,
    }

    /// <summary>
    /// MemberwiseClone returns object, hence the cast. The copy gets its own value-type fields
    /// (floats, ints, bools, Color, Vector2, the enum) but shares every reference-type field with
    /// the original (the curves, palettes, chapters, tick settings and achievements). For example,
    /// setting copy.BlockTimeFall = 1 leaves the original unchanged, while adding a key to
    /// copy.BlockPeterRotationCurve also changes the original's curve. The copy is not made through
    /// Instantiate or CreateInstance.
    /// </summary>
    public BtmGameplayTable ShallowCopy()
    {
        return ( BtmGameplayTable )this.MemberwiseClone();
    }
}
