using UnityEngine;

/// <summary>
/// A switch worked by an element: it is active while its element reaches it (a laser beam for the
/// laser receiver; any element for the generic receiver, whose element is Neutral). With
/// OneShotActivation it stays active once reached.
/// </summary>
public class BtmBlockReceiver : BtmBlockSwitch
{
    [SerializeField]
    protected eElement m_receivedElement = eElement.LaserBeam;

    //////////
    public override void Init()
    {
        base.Init();
        _setRequireManualActivation(true);
    }

    //////////
    public override void OnElementContact(ActorBase _sourceOrNil, eElement _element, int _dirx, int _diry)
    {
        base.OnElementContact(_sourceOrNil, _element, _dirx, _diry);
        _refreshReceiving();
    }

    //////////
    public override void OnElementContactContinue(ActorBase _sourceOrNil, eElement _element, int _dirx, int _diry)
    {
        base.OnElementContactContinue(_sourceOrNil, _element, _dirx, _diry);
        _refreshReceiving();
    }

    //////////
    public override void OnElementContactEnd(ActorBase _sourceOrNil, eElement _element)
    {
        base.OnElementContactEnd(_sourceOrNil, _element);
        _refreshReceiving();
    }

    //////////
    protected void _refreshReceiving()
    {
        bool bReceiving = m_receivedElement == eElement.Neutral ? m_elementContactKinds.Count > 0 : HasElementContact(m_receivedElement);
        if (OneShotActivation && IsSwitchActive())
        {
            bReceiving = true;
        }
        _setManualActivation(bReceiving);
    }
}
