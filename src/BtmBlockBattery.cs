/*
 * Acts as a charge source on the electric grid. At Start it takes its charged or uncharged state
 * from the editor setting, checks its neighbours and sets its LED, and when charged it propagates
 * its electrified state. A toggle timer, armed once the battery is charged with a positive
 * ToggleFreq, flips the electric state in TacUpdate each time the accumulated frozen time passes
 * that period. Placing the block back down or removing it prompts neighbouring blocks to recompute
 * their links.
 */
using UnityEngine;

/// <summary>
/// A block that can generate electric charge (GENERATOR)
/// </summary>
public class BtmBlockBattery : BtmBlockElectric
{
    public Transform m_anchorN;
    public Transform m_anchorS;
    public Transform m_anchorW;
    public Transform m_anchorE;
    public Transform m_anchorCenter;

    public tk2dAnimatedSprite m_ledC;

    [SerializeField]
    protected bool m_startsCharged = true;

    [SerializeField]
    protected bool m_canBeUncharged;

    [SerializeField]
    protected float m_toggleTime;
    /// <summary>
    /// Latch set only by _checkCanToggle; nothing in this class clears it, so once armed the
    /// battery keeps toggling.
    /// </summary>
    protected bool m_bCanToggle;

    protected float m_toggleTimeElapsed;

    [BtmEditorDataAttribute("StartCharged", "Battery Starts charged")]
    public bool StartsCharged
    {
        get
        {
            return m_startsCharged;
        }
        set
        {
            m_startsCharged = value;
        }
    }

    [BtmEditorDataAttribute("CanBeUncharged", "Battery Can be uncharged if not connected to something")]
    public bool CanBeUncharged
    {
        get
        {
            return m_canBeUncharged;
        }
        set
        {
            m_canBeUncharged = value;
        }
    }

    [BtmEditorDataAttribute("ToggleFreq", "Toggle On/Off Time")]
    public float ToggleFreq
    {
        get
        {
            return m_toggleTime;
        }
        set
        {
            m_toggleTime = value;
        }
    }


    public override void Start()
    {
        base.Start();

        if (m_startsCharged)
        {
            _goToElectricState(eElectricState.Charged);
        }
        else
        {
            _goToElectricState(eElectricState.Uncharged);
        }

        _checkCanToggle();

        _checkElectrifiedNeighbours();
        _updateAnimLink();

        if (m_startsCharged)
        {
            _propagateElectrified();
        }
    }

    /// <summary>
    /// Arms the toggle only when ToggleFreq is above zero and the battery is charged. It runs again
    /// on every electric state change, so a battery that starts uncharged begins toggling the first
    /// time it becomes charged.
    /// </summary>
    protected void _checkCanToggle()
    {
        if (!m_bCanToggle)
        {
            if (ToggleFreq > 0 && ElectricState == eElectricState.Charged)
            {
                m_bCanToggle = true;
            }
        }
    }

    protected override void _onElectricStateChanged()
    {
        _checkCanToggle();
        base._onElectricStateChanged();
    }

    public override void OnNeighbourElectricContact(BtmBlockElectric _other)
    {
        if (CanConnectWith(_other))
        {
            // Contact with a connectable neighbour both electrifies the block and forces it
            // charged, whatever its start setting.
            _goToState(eBlockState.BS_Electrified, eBlockState.BS_Unkown, false);
            _goToElectricState(eElectricState.Charged);

            _updateAnimLink();
        }
    }

    protected override bool IsGenerator()
    {
        return true;
    }

    protected override void _updateAnimLink()
    {
        base._updateAnimLink();

        // States other than Charged and Uncharged leave the LED on its current animation.
        switch(ElectricState)
        {
            case eElectricState.Charged:
                m_ledC.Play("On");
                break;
            case eElectricState.Uncharged:
                m_ledC.Play("Off");
                break;
        }
    }

    protected override void _onStateChange(eBlockState _previousState, eBlockState _nextState)
    {
        // Only a return to standing from a known previous state triggers the neighbour check, so
        // the first transition out of BS_Unkown does not.
        if (_previousState != eBlockState.BS_Unkown &&
            _nextState == eBlockState.BS_Standing)
        {
            _check();
        }
        else if (IsRemovingState(_nextState))
        {
            _recomputeLinks();
        }
    }

    /// <summary>
    /// Asks each uncharged electric neighbour on a connectable side to re-evaluate its links.
    /// Charged neighbours and non-electric actors are skipped.
    /// </summary>
    protected void _check()
    {
        if (m_level != null)
        {
            for (int i = 0; i < (int)eDir.Count; ++i)
            {
                if (_canConnect(i))
                {
                    BtmBlockElectric elecActor = m_level.GetActorAt(m_layer, m_globalCellID.y + Neighbour[i, 1],
                        m_globalCellID.x + Neighbour[i, 0]) as BtmBlockElectric;

                    if (elecActor != null)
                    {
                        if (elecActor.ElectricState == eElectricState.Uncharged)
                        {
                            elecActor.CheckLinks();
                        }
                    }
                }
            }
        }
    }

    public override void TacUpdate()
    {
        base.TacUpdate();

        if (m_bCanToggle)
        {
            m_toggleTimeElapsed += BtmTime.frozenDeltaTime;

            // Subtracting the period keeps the overshoot: with ToggleFreq 2 and elapsed 1.9, a
            // 0.15 step gives 2.05, toggles once and leaves 0.05. At most one toggle happens per
            // frame.
            if (m_toggleTimeElapsed > ToggleFreq)
            {
                m_toggleTimeElapsed -= ToggleFreq;
                _toggleElectricalState();

           }
        }
    }
}
