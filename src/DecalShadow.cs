using UnityEngine;

/// <summary>
/// The round shadow drawn under an actor (a slime): it hangs under the actor's visual at its scale
/// factor, and is drawn while it is visible and its owner is.
/// </summary>
public class DecalShadow : MonoBehaviour
{
    public ActorBase owner;

    protected Vector3 m_scaleFactor = Vector3.one;
    protected bool m_bVisible = true;
    protected bool m_bDrawn = true;

    //////////
    public Vector3 ScaleFactor
    {
        get { return m_scaleFactor; }
        set
        {
            m_scaleFactor = value;
            transform.localScale = value;
        }
    }

    //////////
    public bool visible
    {
        get { return m_bVisible; }
        set
        {
            m_bVisible = value;
            _applyDrawn();
        }
    }

    //////////
    /// <summary>
    /// The owner may be hidden by other means (the beam, the inventory): the shadow follows.
    /// </summary>
    protected virtual void LateUpdate()
    {
        _applyDrawn();
    }

    //////////
    protected void _applyDrawn()
    {
        bool bDrawn = m_bVisible && (owner == null || owner.Visible);
        if (bDrawn == m_bDrawn)
        {
            return;
        }
        m_bDrawn = bDrawn;
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = bDrawn;
        }
    }
}
