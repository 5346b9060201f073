using UnityEngine;

/// <summary>
/// The mark the robot's grab handler puts over a block it can pull in (BtmGrabHandler keeps one
/// per side). It fades in when shown and out when hidden, can carry a "forbidden" mark when the
/// inventory has no room, and plays its hint feedback from the block it is over.
/// </summary>
public class GrabHint : BaseMonoBehaviour
{
    /// <summary>
    /// What is drawn for the hint; scaled by the apparition factor.
    /// </summary>
    public GameObject Visual;
    /// <summary>
    /// The mark shown over the hint when the block cannot be taken.
    /// </summary>
    public GameObject ForbiddenVisual;
    /// <summary>
    /// Apparition change per second (fade in and out).
    /// </summary>
    public float ApparitionSpeed = 6.0f;

    private float m_apparition = 0.0f;
    private bool m_bVisible = false;
    private bool m_bForbiddenVisible = false;
    private bool m_bFeedbackPlayed = false;
    private FeedbackOneshot m_feedbackHint = null;

    //////////
    /// <summary>
    /// 0 hidden, 1 fully shown; moves toward the shown state at ApparitionSpeed.
    /// </summary>
    public float ApparitionFactor
    {
        get { return m_apparition; }
    }

    public bool Visible
    {
        get { return m_bVisible; }
    }

    public bool ForbiddenVisible
    {
        get { return m_bForbiddenVisible; }
    }

    /// <summary>
    /// The block the hint is over; its screen and position place the feedback.
    /// </summary>
    public ActorBase FeedbackSource { get; set; }

    /// <summary>
    /// Played once per appearance when true; when false, played again each time the hint is shown
    /// over a block.
    /// </summary>
    public bool FeedbackHintPlayOnce { get; set; }

    /// <summary>
    /// The feedback of this hint (only one hint of the robot carries it at a time).
    /// </summary>
    public FeedbackOneshot FeedbackHint
    {
        get { return m_feedbackHint; }
        set
        {
            m_feedbackHint = value;
            _tryPlayFeedback();
        }
    }

    //////////
    public void Show(bool _bForbidden)
    {
        m_bVisible = true;
        if (!FeedbackHintPlayOnce)
        {
            m_bFeedbackPlayed = false;
        }
        if (Visual != null)
        {
            Visual.SetActive(true);
        }
        if (_bForbidden)
        {
            ShowForbidden();
        }
        else
        {
            HideForbidden();
        }
        _applyApparition();
        _tryPlayFeedback();
    }

    //////////
    /// <summary>
    /// Without _bInstant the hint fades out before its visual is switched off.
    /// </summary>
    public void Hide(bool _bInstant)
    {
        m_bVisible = false;
        m_bFeedbackPlayed = false;
        HideForbidden();
        if (_bInstant)
        {
            m_apparition = 0.0f;
        }
        _applyApparition();
    }

    //////////
    public void ShowForbidden()
    {
        m_bForbiddenVisible = true;
        if (ForbiddenVisual != null)
        {
            ForbiddenVisual.SetActive(m_bVisible);
        }
    }

    //////////
    public void HideForbidden()
    {
        m_bForbiddenVisible = false;
        if (ForbiddenVisual != null)
        {
            ForbiddenVisual.SetActive(false);
        }
    }

    //////////
    protected void Update()
    {
        float target = m_bVisible ? 1.0f : 0.0f;
        if (m_apparition != target)
        {
            float step = ApparitionSpeed * Time.deltaTime;
            m_apparition = m_apparition < target ? Mathf.Min(m_apparition + step, target) : Mathf.Max(m_apparition - step, target);
            _applyApparition();
        }
    }

    //////////
    private void _applyApparition()
    {
        if (Visual == null)
        {
            return;
        }
        Visual.transform.localScale = new Vector3(m_apparition, m_apparition, 1.0f);
        // Switched off only once faded out, so a hidden hint draws nothing.
        if (!m_bVisible && m_apparition <= 0.0f)
        {
            Visual.SetActive(false);
        }
    }

    //////////
    private void _tryPlayFeedback()
    {
        if (!m_bVisible || m_bFeedbackPlayed || m_feedbackHint == null || Manager.feedback == null)
        {
            return;
        }
        m_bFeedbackPlayed = true;
        ActorBase source = FeedbackSource;
        Manager.feedback.play(m_feedbackHint, source != null ? source.getScreen() : null, source != null ? source.position : transform.position, source);
    }
}
