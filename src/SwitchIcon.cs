using UnityEngine;

/// <summary>
/// The icon of a switch (and of the blocks that show a switch id): the sprite of its id, or a
/// question mark, and a feedback around it while it is lit (or while it is not, as the gameplay
/// table says): a glow whose alpha swings between SwitchIconGlowMinMaxAlpha, shifted from one id to
/// the next, or a circle. In play the icon runs by itself; in the editor the block manager runs it
/// (EditorUpdate).
/// </summary>
public class SwitchIcon : MonoBehaviour
{
    /// <summary>
    /// Clip of the icon sprite shown in place of the id.
    /// </summary>
    protected const string InterrogationMarkAnimName = "?";

    public tk2dAnimatedSprite Icon;
    public tk2dSprite m_glowOrNil;
    public tk2dAnimatedSprite m_circleOrNil;

    protected BtmBlockSwitch.SwitchIconID m_type = BtmBlockSwitch.SwitchIconID.Triangle;
    protected bool m_bInterrogationMark;
    protected bool m_bLit;
    protected float m_time;

    //////////
    public bool InterrogationMark
    {
        get { return m_bInterrogationMark; }
        set { m_bInterrogationMark = value; }
    }

    //////////
    /// <summary>
    /// The id the icon stands for (shown at the next ForceRefreshAnim).
    /// </summary>
    public void Type(BtmBlockSwitch.SwitchIconID _id)
    {
        m_type = _id;
    }

    //////////
    /// <summary>
    /// Plays the clip of the id (or the question mark) on the icon sprite.
    /// </summary>
    public void ForceRefreshAnim()
    {
        if (Icon != null)
        {
            string anim;
            if (m_bInterrogationMark || !BtmBlockSwitch.SwitchIconIDToAnimName.TryGetValue(m_type, out anim))
            {
                anim = InterrogationMarkAnimName;
            }
            Icon.Play(anim);
        }
        _applyFeedback();
    }

    //////////
    /// <summary>
    /// The switch turned active (lit) or inactive; the feedback starts over.
    /// </summary>
    public void Light(bool _bLit)
    {
        if (m_bLit != _bLit)
        {
            m_bLit = _bLit;
            m_time = 0.0f;
        }
        _applyFeedback();
    }

    //////////
    /// <summary>
    /// Runs the feedback in the editor, where the switches are not updated.
    /// </summary>
    public void EditorUpdate(float _dt)
    {
        m_time += _dt;
        _applyFeedback();
    }

    //////////
    protected virtual void Update()
    {
        // In the editor the block manager runs the icon.
        BtmMain main = BtmMain.Instance;
        if (main != null && main.Level != null && main.Level.IsInEditMode())
        {
            return;
        }
        m_time += Time.deltaTime;
        _applyFeedback();
    }

    //////////
    protected void _applyFeedback()
    {
        BtmMain main = BtmMain.Instance;
        BtmGameplayTable table = main != null ? main.GameplayTable : null;
        if (table == null)
        {
            return;
        }
        bool bPlay = m_bLit == table.SwitchIconFeedbackPlayWhenSwitchActive;
        bool bGlow = bPlay && table.SwitchIconBlinkType == BtmGameplayTable.eSwitchIconBlinkType.Glow;
        bool bCircle = bPlay && table.SwitchIconBlinkType == BtmGameplayTable.eSwitchIconBlinkType.Circle;

        if (m_glowOrNil != null)
        {
            Vector2 minMax = table.SwitchIconGlowMinMaxAlpha;
            float phase = m_time * table.SwitchIconGlowSpeed + (int)m_type * table.SwitchIconGlowOffsetBetweenIDs * Mathf.Deg2Rad;
            Color c = m_glowOrNil.color;
            c.a = bGlow ? Mathf.Lerp(minMax.x, minMax.y, 0.5f + 0.5f * Mathf.Sin(phase)) : 0.0f;
            m_glowOrNil.color = c;
        }
        if (m_circleOrNil != null && bCircle != m_circleOrNil.gameObject.activeSelf)
        {
            m_circleOrNil.gameObject.SetActive(bCircle);
            if (bCircle)
            {
                m_circleOrNil.Play(m_circleOrNil.clipId);
            }
        }
    }
}
