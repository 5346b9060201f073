using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The behaviour every piece of a level is. An actor sits at a world position (x, y: cell centres at
/// +0.5) on one layer of one screen and keeps its global cell id in step with it; while registered it
/// is held by its layer (in the grid of the physics layer, in the list of the others), so moving it
/// across a cell border moves its registration. It is ticked through BtmLevel's lists, can be
/// destroyed for gameplay (and brought back by the rewind), pulled in by the robot's beam, and
/// answers the editor's questions. The IArchivable members are the rewind contract; subclasses that
/// have more state than position and life override them.
/// </summary>
public class ActorBase : MonoBehaviour, IArchivable
{
    /// <summary>
    /// Grid step (dx, dy) of each direction id: North, South, West, East (the values of eDirection).
    /// </summary>
    public static readonly int[,] Neighbour = new int[,] { { 0, 1 }, { 0, -1 }, { -1, 0 }, { 1, 0 } };

    public enum eDir
    {
        North = 0,
        South = 1,
        West = 2,
        East = 3,
        Count = 4,
    }

    /// <summary>
    /// Editor filter for the element of a slime: only the elements a slime can carry are offered.
    /// </summary>
    public class GenericSlimeElemEnumFilter : AttributeFilter
    {
        public override bool DisplayEnum(object obj, int enumValue)
        {
            switch ((eElement)enumValue)
            {
                case eElement.Neutral:
                case eElement.Fire:
                case eElement.HighVoltageBeam:
                    return Display(obj);
            }
            return false;
        }
    }

    /// <summary>
    /// The box an actor collides with: its size centred on its position.
    /// </summary>
    public class ActorCollider
    {
        public Vector2 minBounds;
        public Vector2 maxBounds;

        //////////
        public void Set(float _x, float _y, float _width, float _height)
        {
            minBounds.x = _x - _width * 0.5f;
            minBounds.y = _y - _height * 0.5f;
            maxBounds.x = _x + _width * 0.5f;
            maxBounds.y = _y + _height * 0.5f;
        }

        //////////
        /// <summary>
        /// Whether both boxes span the same band across the axis of the alignment: the same lines
        /// for a horizontal alignment, the same columns otherwise, within _margin.
        /// </summary>
        public bool AlignedTo(ActorCollider _other, bool _horizontal, float _margin)
        {
            if (_horizontal)
            {
                return Mathf.Abs(minBounds.y - _other.minBounds.y) <= _margin && Mathf.Abs(maxBounds.y - _other.maxBounds.y) <= _margin;
            }
            return Mathf.Abs(minBounds.x - _other.minBounds.x) <= _margin && Mathf.Abs(maxBounds.x - _other.maxBounds.x) <= _margin;
        }
    }

    [SerializeField]
    protected int m_ID;
    [SerializeField]
    protected eMaterial m_material = eMaterial.None;
    [SerializeField]
    protected bool m_bAlwaysStatic;
    [SerializeField]
    protected Transform m_visualBase;
    [SerializeField]
    protected float m_width = 1.0f;
    [SerializeField]
    protected float m_height = 1.0f;
    [SerializeField]
    protected bool m_bCanBeDeleted = true;
    [SerializeField]
    protected bool m_bCanBeFoundInSearchQuery = true;
    [SerializeField]
    protected bool m_bNeedInputFocus;
    [SerializeField]
    protected bool m_bUseIsometricPicking;

    [SerializeField, HideInInspector]
    protected bool m_bStickN;
    [SerializeField, HideInInspector]
    protected bool m_bStickS;
    [SerializeField, HideInInspector]
    protected bool m_bStickE;
    [SerializeField, HideInInspector]
    protected bool m_bStickW;

    public readonly ActorCollider m_collider = new ActorCollider();

    protected BtmLevel m_level;
    protected BtmLayer.eBtmLayerType m_layer = BtmLayer.eBtmLayerType.BLT_Physics;
    protected Transform m_transform;
    protected BtmCellID m_globalCellID;
    protected bool m_bAllowRegister;
    protected bool m_bRegistered;

    protected float m_x;
    protected float m_y;
    protected bool m_bVisible = true;
    protected bool m_bAlive = true;
    protected bool m_bInInventory;
    protected bool m_bInTacUpdate;
    protected bool m_bHasInputFocus;
    protected bool m_bPaused;

    // contacts
    protected List<ActorBase> m_contacts = new List<ActorBase>(4);
    protected int m_lastContactDirx;
    protected int m_lastContactDiry;
    protected List<ActorBase> m_elementContactSources = new List<ActorBase>(2);
    protected List<eElement> m_elementContactKinds = new List<eElement>(2);

    // attraction by a beam
    protected ActorBase m_attractor;
    protected bool m_bAttracted;
    protected float m_attractTime;
    protected Vector2 m_attractFrom;

    private static readonly Dictionary<Type, bool> s_hasLateUpdate = new Dictionary<Type, bool>();

    #region placement

    //////////
    /// <summary>
    /// Places an actor created for a level (the factory's call): its level, its layer, its position
    /// and whether it is held by the layer or only parented under the level root, then Init.
    /// </summary>
    public void Setup(BtmLevel _level, BtmLayer.eBtmLayerType _layerID, float _x, float _y, bool _bAllowRegister)
    {
        m_level = _level;
        m_layer = _layerID;
        m_bAllowRegister = _bAllowRegister;
        _setPosition(_x, _y, false);
        Init();
    }

    //////////
    /// <summary>
    /// Takes its place: registers on its layer (or under the level root) and sets its depth.
    /// </summary>
    public virtual void Init()
    {
        if (m_transform == null)
        {
            m_transform = transform;
        }
        _syncCollider();
        if (m_bAlive && !m_bInInventory)
        {
            _register();
        }
        _recomputeDepthPositionning();
    }

    //////////
    /// <summary>
    /// Called once the settings read from the level data are applied.
    /// </summary>
    public virtual void OnParamLoaded()
    {
        _recomputeDepthPositionning();
    }

    //////////
    protected virtual void Awake()
    {
        m_transform = transform;
        Vector3 p = m_transform.position;
        m_x = p.x;
        m_y = p.y;
        BtmGridUtil.GetCellID(m_x, m_y, out m_globalCellID);
        _syncCollider();
    }

    //////////
    public virtual void Start()
    {
        if (m_level != null)
        {
            _addToTacUpdate();
            OnParamLoaded();
        }
    }

    //////////
    public void SetRoot(Transform _root)
    {
        if (m_transform == null)
        {
            m_transform = transform;
        }
        if (m_transform.parent != _root)
        {
            m_transform.parent = _root;
        }
    }

    #endregion

    #region identity and position

    public BtmLevel Level
    {
        get { return m_level; }
    }

    public int ID
    {
        get { return m_ID; }
        set { m_ID = value; }
    }

    public eMaterial Material
    {
        get { return m_material; }
        set { m_material = value; }
    }

    public BtmLayer.eBtmLayerType LayerID
    {
        get { return m_layer; }
        set { m_layer = value; }
    }

    public virtual bool AlwaysStatic
    {
        get { return m_bAlwaysStatic; }
    }

    public float x
    {
        get { return m_x; }
        set { _setPosition(value, m_y, true); }
    }

    public float y
    {
        get { return m_y; }
        set { _setPosition(m_x, value, true); }
    }

    /// <summary>
    /// Visual scale along x (the attraction shield shrinks an actor through it).
    /// </summary>
    public float sx
    {
        get { return transform.localScale.x; }
        set
        {
            Vector3 s = transform.localScale;
            s.x = value;
            transform.localScale = s;
        }
    }

    public float sy
    {
        get { return transform.localScale.y; }
        set
        {
            Vector3 s = transform.localScale;
            s.y = value;
            transform.localScale = s;
        }
    }

    public Vector3 position
    {
        get { return transform.position; }
        set
        {
            transform.position = value;
            _setPosition(value.x, value.y, true);
        }
    }

    public int GlobalCoID
    {
        get { return m_globalCellID.x; }
    }

    public int GlobalLiID
    {
        get { return m_globalCellID.y; }
    }

    public int GlobalCellIDx
    {
        get { return m_globalCellID.x; }
    }

    public int GlobalCellIDy
    {
        get { return m_globalCellID.y; }
    }

    /// <summary>
    /// The transform that carries what is drawn (the actor's own transform when none is set).
    /// </summary>
    public Transform VisualBase
    {
        get { return m_visualBase != null ? m_visualBase : transform; }
    }

    public bool StickN
    {
        get { return m_bStickN; }
        set { m_bStickN = value; _onStickChanged(); }
    }

    public bool StickS
    {
        get { return m_bStickS; }
        set { m_bStickS = value; _onStickChanged(); }
    }

    public bool StickE
    {
        get { return m_bStickE; }
        set { m_bStickE = value; _onStickChanged(); }
    }

    public bool StickW
    {
        get { return m_bStickW; }
        set { m_bStickW = value; _onStickChanged(); }
    }

    //////////
    /// <summary>
    /// The stick flag on the side of a direction id (North, South, West, East).
    /// </summary>
    public bool GetStick(int _dirId)
    {
        switch ((eDir)_dirId)
        {
            case eDir.North: return m_bStickN;
            case eDir.South: return m_bStickS;
            case eDir.West: return m_bStickW;
            case eDir.East: return m_bStickE;
        }
        return false;
    }

    //////////
    protected virtual void _onStickChanged()
    {
        _recomputeDepthPositionning();
    }

    //////////
    /// <summary>
    /// Moves the actor; when it crosses into another cell while registered, it is taken off the old
    /// cell and registered on the new one, so its layer always holds it where it is.
    /// </summary>
    protected void _setPosition(float _x, float _y, bool _bUpdateRegistration)
    {
        m_x = _x;
        m_y = _y;
        if (m_transform == null)
        {
            m_transform = transform;
        }
        Vector3 p = m_transform.position;
        p.x = _x;
        p.y = _y;
        m_transform.position = p;
        _syncCollider();

        BtmCellID cell;
        BtmGridUtil.GetCellID(_x, _y, out cell);
        if (cell.x != m_globalCellID.x || cell.y != m_globalCellID.y)
        {
            if (_bUpdateRegistration && m_bRegistered && m_bAllowRegister && m_level != null)
            {
                // Moved straight from cell to cell, without the _register/_unregister hooks: the
                // actor does not leave the level, it only changes cell.
                if (getScreen() != null)
                {
                    m_level.UnregisterActor(this);
                }
                m_globalCellID = cell;
                if (getScreen() != null)
                {
                    m_level.RegisterActor(this);
                }
                else
                {
                    m_bRegistered = false;
                }
            }
            else
            {
                m_globalCellID = cell;
            }
        }
    }

    //////////
    protected void _syncCollider()
    {
        m_collider.Set(m_x, m_y, m_width, m_height);
    }

    //////////
    /// <summary>
    /// Moves the actor with its screen (editor screen shift): the cell inside the screen does not
    /// change, so the layer keeps holding it where it is.
    /// </summary>
    public void ShiftScreen(float _dx, float _dy)
    {
        _setPosition(m_x + _dx, m_y + _dy, false);
        BtmGridUtil.GetCellID(m_x, m_y, out m_globalCellID);
        _recomputeDepthPositionning();
    }

    //////////
    public BtmLevelScreen getScreen()
    {
        if (m_level == null)
        {
            return null;
        }
        return m_level.GetScreenAtSafe(m_globalCellID.y, m_globalCellID.x);
    }

    //////////
    public BtmLayer getLayer()
    {
        BtmLevelScreen screen = getScreen();
        return screen != null ? screen.GetLayer(m_layer) : null;
    }

    //////////
    /// <summary>
    /// The actor standing for the given global cell of the grid that holds it: itself, unless it is
    /// made of parts (subclasses hand out the part at that cell).
    /// </summary>
    public virtual ActorBase GetSubActorAt(int _globalLi, int _globalCo)
    {
        return this;
    }

    //////////
    /// <summary>
    /// Sets the depth (z) of the actor from its place in the grid.
    /// </summary>
    protected virtual void _recomputeDepthPositionning()
    {
        if (m_level == null)
        {
            return;
        }
        Transform tr = VisualBase;
        Vector3 p = tr.position;
        DepthSorter.ComputeDepth((int)m_layer, ref p, -0.5f, -0.5f);
        tr.position = p;
    }

    #endregion

    #region registration

    public bool Registered
    {
        get { return m_bRegistered; }
    }

    /// <summary>
    /// Only actors held by their layer are part of the level's content.
    /// </summary>
    public bool RequireSave
    {
        get { return m_bAllowRegister; }
    }

    public bool isAlive
    {
        get { return m_bAlive; }
        set
        {
            if (value != m_bAlive)
            {
                if (value)
                {
                    GppUndestroy();
                }
                else
                {
                    GppDestroy();
                }
            }
        }
    }

    public bool isInInventory
    {
        get { return m_bInInventory; }
        set { m_bInInventory = value; }
    }

    //////////
    public void Register()
    {
        if (m_bAlive)
        {
            _register();
        }
    }

    //////////
    public void Unregister()
    {
        _unregister();
    }

    //////////
    protected virtual void _register()
    {
        if (m_bAllowRegister)
        {
            if (!m_bRegistered && m_level != null)
            {
                BtmGridUtil.GetCellID(m_x, m_y, out m_globalCellID);
                // Out of every screen there is no layer to hold the actor.
                if (getScreen() != null)
                {
                    m_level.RegisterActor(this);
                    m_bRegistered = true;
                }
            }
        }
        else if (m_level != null)
        {
            SetRoot(m_level.Root);
        }
    }

    //////////
    protected virtual void _unregister()
    {
        if (m_bAllowRegister && m_bRegistered)
        {
            if (getScreen() != null)
            {
                m_level.UnregisterActor(this);
            }
            m_bRegistered = false;
        }
    }

    //////////
    protected void _addToTacUpdate()
    {
        if (m_bInTacUpdate)
        {
            return;
        }
        m_bInTacUpdate = true;
        BtmLevel.tacUpdate.Add(this);
        if (_hasLateUpdate(GetType()))
        {
            BtmLevel.tacLateUpdate.Add(this);
        }
    }

    //////////
    protected void _removeFromTacUpdate()
    {
        if (!m_bInTacUpdate)
        {
            return;
        }
        m_bInTacUpdate = false;
        BtmLevel.tacUpdate.Remove(this);
        BtmLevel.tacLateUpdate.Remove(this);
    }

    //////////
    /// <summary>
    /// Only classes that override TacLateUpdate go in the late list.
    /// </summary>
    private static bool _hasLateUpdate(Type _type)
    {
        bool result;
        if (!s_hasLateUpdate.TryGetValue(_type, out result))
        {
            System.Reflection.MethodInfo method = _type.GetMethod("TacLateUpdate", Type.EmptyTypes);
            result = method != null && method.DeclaringType != typeof(ActorBase);
            s_hasLateUpdate[_type] = result;
        }
        return result;
    }

    //////////
    /// <summary>
    /// The level's update, run for every actor of an active level.
    /// </summary>
    public virtual void TacUpdate()
    {
        if (_isSimulating() && m_attractor != null && !m_bAttracted)
        {
            _updateAttraction(Time.deltaTime);
        }
    }

    //////////
    /// <summary>
    /// Whether the gameplay of the actor runs: in a level being played (not edited), rewind not
    /// paused.
    /// </summary>
    protected bool _isSimulating()
    {
        return m_level != null && !m_bPaused && !m_level.IsInEditMode();
    }

    //////////
    /// <summary>
    /// The level's late update; only called on classes that override it.
    /// </summary>
    public virtual void TacLateUpdate()
    {
        _recomputeDepthPositionning();
    }

    #endregion

    #region visibility and destruction

    public bool Visible
    {
        get { return m_bVisible; }
        set
        {
            if (m_bVisible != value)
            {
                m_bVisible = value;
                _applyVisibility();
                _onVisibilityChanged(value);
            }
        }
    }

    //////////
    protected void _applyVisibility()
    {
        if (m_visualBase != null && m_visualBase != transform)
        {
            m_visualBase.gameObject.SetActive(m_bVisible);
        }
        else
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; ++i)
            {
                renderers[i].enabled = m_bVisible;
            }
        }
    }

    //////////
    protected virtual void _onVisibilityChanged(bool _newVisibility)
    {
        if (_newVisibility)
        {
            _recomputeDepthPositionning();
        }
    }

    //////////
    /// <summary>
    /// Gameplay destroy: the actor leaves its layer and hides but stays alive as an object, so the
    /// rewind can bring it back (GppUndestroy).
    /// </summary>
    public void GppDestroy()
    {
        if (!m_bAlive)
        {
            return;
        }
        m_bAlive = false;
        OnGppDestroy();
    }

    //////////
    public void GppUndestroy()
    {
        if (m_bAlive)
        {
            return;
        }
        m_bAlive = true;
        OnGppUndestroy();
    }

    //////////
    /// <summary>
    /// Queues the gameplay destroy for the end of the frame (BtmLevel's deferred list).
    /// </summary>
    public void GppDestroyEndFrame()
    {
        if (m_level != null)
        {
            m_level.GppDefferedDestroyAdd(this);
        }
        else
        {
            GppDestroy();
        }
    }

    //////////
    protected virtual void OnGppDestroy()
    {
        if (m_attractor != null)
        {
            _stopAttraction(true);
        }
        _unregister();
        Visible = false;
    }

    //////////
    protected virtual void OnGppUndestroy()
    {
        Visible = !m_bInInventory;
        if (!m_bInInventory)
        {
            _register();
        }
    }

    //////////
    /// <summary>
    /// Destroys the actor now: off its layer, off the level's lists, and the object itself.
    /// </summary>
    public virtual void DestroyImmediate()
    {
        _unregister();
        _removeFromTacUpdate();
        UnityEngine.Object.DestroyImmediate(gameObject);
    }

    //////////
    public void DestroyEditor()
    {
        DestroyImmediate();
    }

    //////////
    protected virtual void OnDestroy()
    {
        _removeFromTacUpdate();
        if (m_bRegistered && getScreen() != null)
        {
            _unregister();
        }
        m_bRegistered = false;
    }

    #endregion

    #region editor

    public bool CanBeDeleted
    {
        get { return m_bCanBeDeleted; }
    }

    public bool CanBeFoundInSearchQuery
    {
        get { return m_bCanBeFoundInSearchQuery && m_bAlive; }
    }

    //////////
    public virtual bool CanBeSaved()
    {
        return m_bAllowRegister;
    }

    //////////
    public virtual bool CanBeEditorDestroyed()
    {
        return m_bCanBeDeleted;
    }

    //////////
    /// <summary>
    /// An actor that refuses the editor's destroy stays: it takes back its place on its layer, which
    /// the editor may have emptied already.
    /// </summary>
    public virtual void HandleEditorDestroyDiscard()
    {
        if (m_bRegistered)
        {
            m_bRegistered = false;
            _register();
        }
    }

    //////////
    public virtual void OnEditiorDestroyed()
    {
        if (m_level != null)
        {
            m_level.UnregisterEditorUpdate(this);
        }
    }

    //////////
    public virtual bool IsEditorOrientable()
    {
        return false;
    }

    //////////
    /// <summary>
    /// Turns the actor toward a direction: its stick flags follow (the flag of the side facing the
    /// direction is the one kept on top).
    /// </summary>
    public virtual void OnEditorOrientate(int _dirx, int _diry)
    {
        transform.localEulerAngles = new Vector3(0.0f, 0.0f, (float)(System.Math.Atan2(-_dirx, _diry) * 180.0 / System.Math.PI));
    }

    //////////
    /// <summary>
    /// Whether the editor may place this actor at the global cell: the cell of its layer must be
    /// free.
    /// </summary>
    public virtual bool IsEditorInstantiatableAt(BtmLevel _level, BtmLayer.eBtmLayerType _layerID, int _li, int _co)
    {
        return _level.GetActorAt(_layerID, _li, _co) == null;
    }

    //////////
    /// <summary>
    /// Whether this actor goes too when the actor it depends on is destroyed by the editor.
    /// </summary>
    public virtual bool IsEditorDependencyDestroyableAt(ActorBase _actorBeingDestroyed)
    {
        return false;
    }

    //////////
    public virtual bool CanDoEditorCopyFrom(int _li, int _co)
    {
        return CanBeSaved();
    }

    #endregion

    #region input focus

    //////////
    public virtual bool NeedInputFocus()
    {
        return m_bNeedInputFocus;
    }

    //////////
    public virtual bool UseIsometricPicking()
    {
        return m_bUseIsometricPicking;
    }

    //////////
    public virtual void OnInputFocusBegin()
    {
        m_bHasInputFocus = true;
    }

    //////////
    public virtual void OnInputFocusEnd()
    {
        m_bHasInputFocus = false;
    }

    //////////
    /// <summary>
    /// Runs each frame while focused; an actor that is gone or hidden gives the focus back.
    /// </summary>
    public virtual void OnInputFocusUpdate()
    {
        if ((!m_bAlive || !m_bVisible) && m_level != null)
        {
            m_level.ReleaseInputFocus(this, true);
        }
    }

    #endregion

    #region contacts

    //////////
    /// <summary>
    /// Something ran into the actor; (_dirx, _diry) is the side it came from, zero when unknown.
    /// </summary>
    public virtual void OnContact(ActorBase _other, int _dirx, int _diry)
    {
        _onContact(_other, _dirx, _diry, true);
    }

    //////////
    /// <summary>
    /// A moving actor reached the centre of a cell next to this one: the contact begins.
    /// </summary>
    public virtual void OnContactGridAlign(ActorBase _other, int _dirx, int _diry)
    {
        if (_other != null && !m_contacts.Contains(_other))
        {
            m_contacts.Add(_other);
        }
        _onContact(_other, _dirx, _diry, true);
    }

    //////////
    /// <summary>
    /// The actor left the cell next to this one: the contact ends.
    /// </summary>
    public virtual void OnContactGridAlignEnd(ActorBase _other, int _dirx, int _diry)
    {
        if (m_contacts.Remove(_other))
        {
            _onContact(_other, _dirx, _diry, false);
        }
    }

    //////////
    /// <summary>
    /// Common hook of the contact messages for subclasses; _bBegin is false when a contact ends.
    /// The base records the last side touched.
    /// </summary>
    protected virtual void _onContact(ActorBase _other, int _dirx, int _diry, bool _bBegin)
    {
        if (_bBegin)
        {
            m_lastContactDirx = _dirx;
            m_lastContactDiry = _diry;
        }
    }

    //////////
    /// <summary>
    /// An element reaches the actor from _sourceOrNil; it lasts until OnElementContactEnd.
    /// </summary>
    public virtual void OnElementContact(ActorBase _sourceOrNil, eElement _element, int _dirx, int _diry)
    {
        _addElementContact(_sourceOrNil, _element);
        OnElementContactReaction(_sourceOrNil, _element);
    }

    //////////
    public virtual void OnElementContactContinue(ActorBase _sourceOrNil, eElement _element, int _dirx, int _diry)
    {
        _addElementContact(_sourceOrNil, _element);
    }

    //////////
    public virtual void OnElementContactEnd(ActorBase _sourceOrNil, eElement _element)
    {
        for (int i = m_elementContactSources.Count - 1; i >= 0; --i)
        {
            if (m_elementContactSources[i] == _sourceOrNil && m_elementContactKinds[i] == _element)
            {
                m_elementContactSources.RemoveAt(i);
                m_elementContactKinds.RemoveAt(i);
            }
        }
    }

    //////////
    private void _addElementContact(ActorBase _sourceOrNil, eElement _element)
    {
        for (int i = 0; i < m_elementContactSources.Count; ++i)
        {
            if (m_elementContactSources[i] == _sourceOrNil && m_elementContactKinds[i] == _element)
            {
                return;
            }
        }
        m_elementContactSources.Add(_sourceOrNil);
        m_elementContactKinds.Add(_element);
    }

    //////////
    /// <summary>
    /// Whether some source still touches the actor with the element.
    /// </summary>
    public bool HasElementContact(eElement _element)
    {
        return m_elementContactKinds.Contains(_element);
    }

    //////////
    /// <summary>
    /// What the actor does when an element reaches it: a TNT blast destroys what the material rules
    /// let it destroy.
    /// </summary>
    public virtual void OnElementContactReaction(ActorBase _sourceOrNil, eElement _element)
    {
        if (_element == eElement.TNTBlow)
        {
            BtmMaterialPalette rules = _materialRules();
            if (rules != null && rules.CanBeDestroyedByTNT(m_material))
            {
                GppDestroyEndFrame();
            }
        }
    }

    //////////
    /// <summary>
    /// Sends a contact begin to every neighbour on the given layer (the four sides).
    /// </summary>
    public void PropagateContactBeginMessage(BtmLayer.eBtmLayerType _layer)
    {
        _propagateContact(_layer, true);
    }

    //////////
    public void PropagateContactEndMessage(BtmLayer.eBtmLayerType _layer)
    {
        _propagateContact(_layer, false);
    }

    //////////
    private void _propagateContact(BtmLayer.eBtmLayerType _layer, bool _bBegin)
    {
        if (m_level == null)
        {
            return;
        }
        for (int i = 0; i < (int)eDir.Count; ++i)
        {
            ActorBase neighbour = m_level.GetActorAt(_layer, GlobalLiID + Neighbour[i, 1], GlobalCoID + Neighbour[i, 0]);
            if (neighbour != null && neighbour != this)
            {
                // The side given is the one the message comes from, seen from the neighbour.
                if (_bBegin)
                {
                    neighbour.OnContactGridAlign(this, -Neighbour[i, 0], -Neighbour[i, 1]);
                }
                else
                {
                    neighbour.OnContactGridAlignEnd(this, -Neighbour[i, 0], -Neighbour[i, 1]);
                }
            }
        }
    }

    //////////
    /// <summary>
    /// A slime splashed against the actor from the world point (_x, _y); materials that take a
    /// splash get the slime stuck on that side. _bApplyNow lets subclasses act on the new stick at
    /// once.
    /// </summary>
    public virtual void StickSplashFrom(float _x, float _y, bool _bApplyNow)
    {
        BtmMaterialPalette rules = _materialRules();
        if (rules == null || !rules.CanReceiveStickSplash(m_material))
        {
            return;
        }
        int dirId = DirIdFromMove(_x - m_x, _y - m_y);
        switch ((eDir)dirId)
        {
            case eDir.North: StickN = true; break;
            case eDir.South: StickS = true; break;
            case eDir.West: StickW = true; break;
            case eDir.East: StickE = true; break;
        }
    }

    //////////
    public virtual bool IsPlayerCanPassThrough()
    {
        BtmMaterialPalette rules = _materialRules();
        return rules != null && rules.CanPlayerPassThrough(m_material);
    }

    //////////
    /// <summary>
    /// Whether the robot's beam goes through this actor to find something to collect behind it.
    /// </summary>
    public virtual bool IsPlayerCanCollectThrough()
    {
        return !IsPlayerCollectable() && IsPlayerCanPassThrough();
    }

    //////////
    /// <summary>
    /// A moving actor broke into this one; it is pushed back by (_repulseDirx, _repulseDiry).
    /// </summary>
    public virtual void BreakMoveReaction(ActorBase _actorColliding, int _repulseDirx, int _repulseDiry)
    {
        OnContact(_actorColliding, -_repulseDirx, -_repulseDiry);
    }

    //////////
    public virtual bool DestroyCanonProjectile()
    {
        return AlwaysStatic;
    }

    //////////
    /// <summary>
    /// Per-frame move of the actor along x and y, zero when it stands still.
    /// </summary>
    public virtual float MoveDx
    {
        get { return 0.0f; }
    }

    public virtual float MoveDy
    {
        get { return 0.0f; }
    }

    //////////
    protected BtmMaterialPalette _materialRules()
    {
        if (m_level != null && m_level.ActorPalette != null)
        {
            return m_level.ActorPalette.m_materialPalette;
        }
        return null;
    }

    #endregion

    #region overlap

    //////////
    /// <summary>
    /// Whether the two boxes overlap once the sum of their half sizes is scaled by the factors:
    /// below 1 they must mostly cover each other, above 1 touching sides count.
    /// </summary>
    public bool Overlap(ActorBase _other, float _inflateFactorX, float _inflateFactorY)
    {
        if (_other == null)
        {
            return false;
        }
        float halfW = (m_collider.maxBounds.x - m_collider.minBounds.x + _other.m_collider.maxBounds.x - _other.m_collider.minBounds.x) * 0.5f;
        float halfH = (m_collider.maxBounds.y - m_collider.minBounds.y + _other.m_collider.maxBounds.y - _other.m_collider.minBounds.y) * 0.5f;
        return Mathf.Abs(_other.m_x - m_x) < halfW * _inflateFactorX && Mathf.Abs(_other.m_y - m_y) < halfH * _inflateFactorY;
    }

    //////////
    /// <summary>
    /// Whether the world point lies in the box scaled by the factors.
    /// </summary>
    public bool Overlap(float _x, float _y, float _inflateFactorX, float _inflateFactorY)
    {
        float halfW = (m_collider.maxBounds.x - m_collider.minBounds.x) * 0.5f;
        float halfH = (m_collider.maxBounds.y - m_collider.minBounds.y) * 0.5f;
        return Mathf.Abs(_x - m_x) <= halfW * _inflateFactorX && Mathf.Abs(_y - m_y) <= halfH * _inflateFactorY;
    }

    //////////
    /// <summary>
    /// Whether the actor covers the global cell: by its box when _bUseBounds, otherwise by the cells
    /// of its size counted from its own cell.
    /// </summary>
    public bool Overlap(int _globalLi, int _globalCo, bool _bUseBounds)
    {
        if (_bUseBounds)
        {
            return m_collider.minBounds.x < _globalCo + 1 && m_collider.maxBounds.x > _globalCo
                && m_collider.minBounds.y < _globalLi + 1 && m_collider.maxBounds.y > _globalLi;
        }
        int sizeCo = Mathf.Max(1, Mathf.RoundToInt(m_width));
        int sizeLi = Mathf.Max(1, Mathf.RoundToInt(m_height));
        int minCo = m_globalCellID.x - (sizeCo - 1) / 2;
        int minLi = m_globalCellID.y - (sizeLi - 1) / 2;
        return _globalCo >= minCo && _globalCo < minCo + sizeCo && _globalLi >= minLi && _globalLi < minLi + sizeLi;
    }

    //////////
    /// <summary>
    /// Whether the actor lies on the ray cast from _origin toward (_dirx, _diry): ahead of it, and
    /// crossing the band of its box narrowed by _margin on each side.
    /// </summary>
    public bool OverlapRay(ActorBase _origin, int _dirx, int _diry, float _margin)
    {
        ActorCollider o = _origin.m_collider;
        if (_dirx != 0)
        {
            if ((m_x - _origin.m_x) * _dirx < 0.0f)
            {
                return false;
            }
            return m_collider.minBounds.y < o.maxBounds.y - _margin && m_collider.maxBounds.y > o.minBounds.y + _margin;
        }
        if ((m_y - _origin.m_y) * _diry < 0.0f)
        {
            return false;
        }
        return m_collider.minBounds.x < o.maxBounds.x - _margin && m_collider.maxBounds.x > o.minBounds.x + _margin;
    }

    #endregion

    #region attraction

    //////////
    /// <summary>
    /// Whether the robot's beam can take the actor; only blocks can be taken (BtmBlockBase).
    /// </summary>
    public virtual bool IsPlayerCollectable()
    {
        return false;
    }

    //////////
    public static bool IsMaterialMetaGameCollectable(eMaterial _material)
    {
        return _material == eMaterial.Memory || _material == eMaterial.Key;
    }

    //////////
    public virtual bool IsAttracting()
    {
        return m_attractor != null && !m_bAttracted;
    }

    //////////
    public virtual bool IsAttracted()
    {
        return m_bAttracted;
    }

    //////////
    /// <summary>
    /// The beam of _attractor catches the actor: it shakes a moment (BlockTimeShakeAttracting),
    /// then flies into the attractor (BlockTimeAttrackMouth), shrinking in its shield, and ends in
    /// the inventory.
    /// </summary>
    public virtual void ShakeAttrack(ActorBase _attractor)
    {
        if (_attractor == null || m_attractor != null || !m_bAlive)
        {
            return;
        }
        m_attractor = _attractor;
        m_bAttracted = false;
        m_attractTime = 0.0f;
        m_attractFrom = new Vector2(m_x, m_y);
        _onAttractionStart();

        BtmGameplayTable table = BtmGameplayTable.Current;
        if (BtmMain.Instance != null && BtmMain.Instance.RejectCanonShieldManager != null)
        {
            BtmMain.Instance.RejectCanonShieldManager.StartAttractionShield(table.BlockTimeShakeAttracting + table.BlockTimeAttrackMouth, this, _attractor);
        }
    }

    //////////
    protected virtual void _onAttractionStart()
    {
        _addToTacUpdate();
    }

    //////////
    protected void _updateAttraction(float _dt)
    {
        BtmGameplayTable table = BtmGameplayTable.Current;
        m_attractTime += _dt;
        float shakeTime = table.BlockTimeShakeAttracting;
        if (m_attractTime < shakeTime)
        {
            float shake = Mathf.Sin(table.BlockFreqShake * m_attractTime) * table.BlockAmplitudeShake;
            _moveVisual(m_attractFrom.x + shake, m_attractFrom.y);
            return;
        }

        float flyTime = Mathf.Max(0.0001f, table.BlockTimeAttrackMouth);
        float t = Mathf.Clamp01((m_attractTime - shakeTime) / flyTime);
        float move = t;
        float scale = 1.0f - t;
        if (table.UseMouthAttractionCurves)
        {
            if (table.MouthAttractionSpeedCurve != null)
            {
                move = table.MouthAttractionSpeedCurve.Evaluate(t);
            }
            if (table.MouthAttractionScaleCurve != null)
            {
                scale = table.MouthAttractionScaleCurve.Evaluate(t);
            }
        }
        float tx = Mathf.Lerp(m_attractFrom.x, m_attractor.x, move);
        float ty = Mathf.Lerp(m_attractFrom.y, m_attractor.y, move);
        float dx = tx - m_x;
        float dy = ty - m_y;
        _moveVisual(tx, ty);
        if (BtmMain.Instance != null && BtmMain.Instance.RejectCanonShieldManager != null)
        {
            BtmMain.Instance.RejectCanonShieldManager.UpdateAttractionShield(this, scale, dx, dy);
        }
        if (t >= 1.0f)
        {
            _stopAttraction(false);
        }
    }

    //////////
    /// <summary>
    /// Moves what is drawn without leaving the cell the actor is registered on.
    /// </summary>
    protected void _moveVisual(float _x, float _y)
    {
        Vector3 p = transform.position;
        p.x = _x;
        p.y = _y;
        transform.position = p;
    }

    //////////
    /// <summary>
    /// Ends the attraction; arrived, the actor is in the inventory: off its layer and hidden.
    /// </summary>
    protected void _stopAttraction(bool _bForced)
    {
        if (BtmMain.Instance != null && BtmMain.Instance.RejectCanonShieldManager != null)
        {
            BtmMain.Instance.RejectCanonShieldManager.StopAttractionShield(this, _bForced);
        }
        if (_bForced)
        {
            m_attractor = null;
            m_bAttracted = false;
            _moveVisual(m_x, m_y);
            sx = 1.0f;
            sy = 1.0f;
            return;
        }
        m_bAttracted = true;
        m_bInInventory = true;
        _unregister();
        Visible = false;
        _onAttracted();
    }

    //////////
    protected virtual void _onAttracted()
    {
        if (m_level != null)
        {
            m_level.AddActorGridAlignedThisFrame(this, 0, 0, BtmBlockBase.eBlockState.BS_Unkown);
        }
    }

    //////////
    /// <summary>
    /// Puts an actor taken in by a beam back into the level at the world point (_x, _y) (a cell
    /// centre next to _rejecter): full size, visible and registered again.
    /// </summary>
    public virtual void RejectFromInventory(ActorBase _rejecter, float _x, float _y)
    {
        m_attractor = null;
        m_bAttracted = false;
        m_attractTime = 0.0f;
        m_bInInventory = false;
        sx = 1.0f;
        sy = 1.0f;
        _placeBackInLevel(_x, _y);
        if (m_level != null)
        {
            _addToTacUpdate();
        }
        _recomputeDepthPositionning();
    }

    //////////
    /// <summary>
    /// Puts the actor in the cell at the world point (_x, _y): alive again (GppUndestroy) if it was
    /// destroyed, otherwise shown and registered there.
    /// </summary>
    protected void _placeBackInLevel(float _x, float _y)
    {
        _setPosition(_x, _y, false);
        BtmGridUtil.GetCellID(m_x, m_y, out m_globalCellID);
        if (!m_bAlive)
        {
            GppUndestroy();
        }
        else
        {
            Visible = true;
            _register();
        }
    }

    #endregion

    #region directions

    //////////
    /// <summary>
    /// Direction id (North, South, West, East) of a grid step; a vertical step wins.
    /// </summary>
    public static int DirIdFromDirxDiry(int _dirx, int _diry)
    {
        if (_diry > 0) return (int)eDir.North;
        if (_diry < 0) return (int)eDir.South;
        if (_dirx < 0) return (int)eDir.West;
        return (int)eDir.East;
    }

    //////////
    /// <summary>
    /// Direction id of a move: its larger component decides (vertical on a tie).
    /// </summary>
    public static int DirIdFromMove(float _dx, float _dy)
    {
        int dirx, diry;
        DxDyFromMove(_dx, _dy, out dirx, out diry);
        return DirIdFromDirxDiry(dirx, diry);
    }

    //////////
    /// <summary>
    /// Grid step of a move along its larger component: one of the four neighbours, or zero.
    /// </summary>
    public static void DxDyFromMove(float _dx, float _dy, out int _dirx, out int _diry)
    {
        _dirx = 0;
        _diry = 0;
        if (Mathf.Abs(_dx) > Mathf.Abs(_dy))
        {
            _dirx = _dx > 0.0f ? 1 : -1;
        }
        else if (_dy != 0.0f)
        {
            _diry = _dy > 0.0f ? 1 : -1;
        }
    }

    #endregion

    #region rewind

    /// <summary>
    /// What an actor keeps for the rewind: its place and whether it is alive, in an inventory or
    /// being pulled by a beam.
    /// </summary>
    public class ActorFrameArchive
    {
        public float x;
        public float y;
        public bool isAlive;
        public bool isInInventory;
        public bool visible;
        public ActorBase attractor;
        public bool attracted;
        public float attractTime;
        public Vector2 attractFrom;

        public static int sizeOf { get { return 4 + 4 + 1 + 1 + 1 + 8 + 1 + 4 + 8; } }
    }

    public virtual bool useArchive
    {
        get { return false; }
    }

    public virtual Type archiveType
    {
        get { return typeof(ActorFrameArchive); }
    }

    public virtual int sizeOf
    {
        get { return ActorFrameArchive.sizeOf; }
    }

    //////////
    /// <summary>
    /// A new snapshot of the class's archive type, filled by Save(object); subclasses that add to the
    /// archive only override archiveType and Save(object).
    /// </summary>
    public virtual object Save()
    {
        object frame = Activator.CreateInstance(archiveType);
        Save(frame);
        return frame;
    }

    //////////
    public virtual void Save(object _frame)
    {
        ActorFrameArchive frame = (ActorFrameArchive)_frame;
        frame.x = m_x;
        frame.y = m_y;
        frame.isAlive = m_bAlive;
        frame.isInInventory = m_bInInventory;
        frame.visible = m_bVisible;
        frame.attractor = m_attractor;
        frame.attracted = m_bAttracted;
        frame.attractTime = m_attractTime;
        frame.attractFrom = m_attractFrom;
    }

    //////////
    /// <summary>
    /// Before the frames are loaded, every archived actor leaves its layer, so restored positions
    /// never meet stale registrations.
    /// </summary>
    public virtual void PreLoad()
    {
        Unregister();
    }

    //////////
    public virtual void Load(object _frame)
    {
        ActorFrameArchive frame = (ActorFrameArchive)_frame;
        m_bInInventory = frame.isInInventory;
        isAlive = frame.isAlive;
        _setPosition(frame.x, frame.y, true);

        if (m_attractor != null && frame.attractor == null)
        {
            _stopAttraction(true);
        }
        m_attractor = frame.attractor;
        m_bAttracted = frame.attracted;
        m_attractTime = frame.attractTime;
        m_attractFrom = frame.attractFrom;
        if (m_attractor == null)
        {
            sx = 1.0f;
            sy = 1.0f;
        }
        else if (!m_bAttracted && BtmMain.Instance != null && BtmMain.Instance.RejectCanonShieldManager != null)
        {
            // Caught by the beam at that frame: its shield comes back for the rest of the pull.
            BtmGameplayTable table = BtmGameplayTable.Current;
            float left = Mathf.Max(0.0f, table.BlockTimeShakeAttracting + table.BlockTimeAttrackMouth - m_attractTime);
            BtmMain.Instance.RejectCanonShieldManager.StartAttractionShield(left, this, m_attractor);
        }

        Visible = frame.visible && m_bAlive && !m_bInInventory;
        if (m_bAlive && !m_bInInventory)
        {
            _register();
        }
        _recomputeDepthPositionning();
    }

    //////////
    public virtual void PostLoad(object _frame)
    {
        _recomputeDepthPositionning();
    }

    //////////
    /// <summary>
    /// While the rewind runs the actor is not ticked.
    /// </summary>
    public virtual void Pause()
    {
        m_bPaused = true;
    }

    //////////
    public virtual void Unpause()
    {
        m_bPaused = false;
    }

    #endregion
}
