/*
 * Draws a stretched sprite between two points for an owner actor; the sprite is created under the
 * owner's object and stays hidden until Show. Join is the per-frame entry: it may randomize the UV
 * offset on a timer, reorients the sprite only when an end point, the max distance or a pending
 * refresh calls for it, and always calls SpecificDraw. The last joined points are cached so
 * SetOffset can redraw without new input. AutoHide hides the trail once a width target of zero or
 * less has been reached.
 */
using System;
using UnityEngine;

public class WindTrail
{
	protected ActorBase m_owner;

	protected BtmSprite m_visual;

	/// <summary>
	/// Cached end points are stored without m_offset and, for a mirrored owner, before the x flip.
	/// </summary>
	protected Vector2 m_lastJoinStart = Vector2.zero;

	protected Vector2 m_lastJoinEnd = Vector2.zero;

	protected float m_lastMaxDist;

	protected float m_refreshTime;

	protected float m_refreshLeftTime;

	protected float m_minOffsetBetweenRefresh;

	protected bool m_bUvperturbator;

	protected bool m_bRefreshThisFrame;

	protected float m_OffsetPerturbator;

	/// <summary>
	/// Kept beside the sprite's own target so AutoHide can tell a shrink to zero from any other
	/// width change.
	/// </summary>
	protected float m_scaleWidthTarget = 1f;

	protected Vector4 m_offset = Vector4.zero;

	public WindTrail(ActorBase _owner, float _width, Color _color, Material _baseMaterialOrNil = null, bool _bUseSubSprite = true)
	{
		this.m_owner = _owner;
		if (_bUseSubSprite)
		{
			this.m_visual = BtmSprite.CreateBtmSprite<BtmSubSprite>("windTrail", _owner.gameObject, _baseMaterialOrNil);
		}
		else
		{
			this.m_visual = BtmSprite.CreateBtmSprite<BtmSprite>("windTrail", _owner.gameObject, _baseMaterialOrNil);
		}
		this.m_visual.LoadGraphics(_width, _width, _color);
		this.m_visual.z = 1f;
		this.m_visual.Visible = false;
	}

	public GameObject Root
	{
		get
		{
			return this.m_visual.Root;
		}
	}

	public float StartX
	{
		get
		{
			return this.m_lastJoinStart.x;
		}
	}

	public float StartY
	{
		get
		{
			return this.m_lastJoinStart.y;
		}
	}

	public float EndX
	{
		get
		{
			return this.m_lastJoinEnd.x;
		}
	}

	public float EndY
	{
		get
		{
			return this.m_lastJoinEnd.y;
		}
	}

	public bool Visible
	{
		get
		{
			return this.m_visual.Visible;
		}
	}

	public void CheckVoidOffset(bool _bCheck)
	{
		if (this.m_visual != null)
		{
			this.m_visual.CheckVoidOffset(_bCheck);
		}
	}

	public void SetCustomEndingDepth(float _depth)
	{
		if (this.m_visual != null)
		{
			this.m_visual.SetCustomEndingDepth(_depth);
		}
	}

	public void SetCustomStartingDepth(float _depth)
	{
		if (this.m_visual != null)
		{
			this.m_visual.SetCustomStartingDepth(_depth);
		}
	}

	public void SetOffset(Vector4 _offset)
	{
		if (this.m_offset != _offset)
		{
			this.m_offset = _offset;
			// Forced, because the cached points are unchanged and only the offset moved.
			this.Join(this.m_lastJoinStart.x, this.m_lastJoinStart.y, this.m_lastJoinEnd.x, this.m_lastJoinEnd.y, this.m_lastMaxDist, true, null, null);
		}
	}

	public void SetColor(Color _color)
	{
		if (this.m_visual != null)
		{
			this.m_visual.SetColor(_color);
		}
	}

	public Color GetColor()
	{
		if (this.m_visual != null)
		{
			return this.m_visual.GetColor();
		}
		return Color.white;
	}

	public void SetUVperturbator(float _refreshTime, float _minOffsetBetweenRefresh)
	{
		this.m_refreshTime = _refreshTime;
		this.m_refreshLeftTime = _refreshTime;
		this.m_minOffsetBetweenRefresh = _minOffsetBetweenRefresh;
		// A refresh time of 0 or less turns the timed UV randomizing off.
		this.m_bUvperturbator = (_refreshTime > 0f);
	}

	public void SetScaleWidthTarget(float _widthTarget, float _speed, bool _bInstant)
	{
		this.m_scaleWidthTarget = _widthTarget;
		this.m_visual.SetScaleWidthTarget(_widthTarget, _speed, _bInstant);
	}

	public bool ScaleWitdhTargetReached()
	{
		return this.m_visual.ScaleWidthTargetReached();
	}

	public void SetUVscale(float _uvScale)
	{
		if (this.m_visual != null)
		{
			this.m_visual.UvScale = _uvScale;
		}
	}

	public void setFlip(bool _flip)
	{
		if (this.m_visual == null)
		{
			return;
		}
		// Keeps the magnitude and sets the sign: a scale of 2 becomes -2 when flipped and stays 2
		// otherwise.
		this.m_visual.UvScale = Mathf.Abs(this.m_visual.UvScale) * ((!_flip) ? 1 : -1);
	}

	public void SetUVoffset(float _offset)
	{
		if (this.m_visual.UvOffset != _offset)
		{
			this.m_visual.UvOffset = _offset;
			// Flags the next Join to reorient even if the points are unchanged.
			this.m_bRefreshThisFrame = true;
		}
	}

	public void SetMaterial(Material _material)
	{
		if (this.m_visual != null)
		{
			this.m_visual.SetMaterial(_material);
		}
	}

	public void Destroy()
	{
		this.m_visual.Destroy();
	}

	public void Show()
	{
		this.m_visual.Visible = true;
	}

	public void Hide()
	{
		this.m_visual.Visible = false;
	}

	public bool AutoHide()
	{
		// Returns true whenever the trail ends up hidden, including a trail that was already
		// hidden before the call.
		if (this.m_visual.Visible && this.m_scaleWidthTarget <= 0f && this.m_visual.ScaleWidthTargetReached())
		{
			this.Hide();
		}
		return !this.m_visual.Visible;
	}

	public void Join(float _startx, float _starty, float _endx, float _endy, float _maxDist = 0f, bool _bForce = false, BeamImpact _impact = null, BeamImpact _impactStart = null)
	{
		if (!AndroidDebug.displayBeam)
		{
			// Nothing is cached or drawn while beams are switched off, so the cached points keep
			// their earlier values.
			return;
		}
		this.m_visual.SetBeamImpact(_impact, _impactStart);
		if (this.m_bUvperturbator && AndroidDebug.animateUV)
		{
			// The timer counts down by the frame time once per Join call; at 0 it restarts and
			// picks a new UV offset from 0 to 10.
			this.m_refreshLeftTime -= Time.deltaTime;
			if (this.m_refreshLeftTime <= 0f)
			{
				this.m_bRefreshThisFrame = true;
				this.m_refreshLeftTime = this.m_refreshTime;
				this.m_visual.UvOffset = UnityEngine.Random.Range(0f, 10f);
			}
		}
		// A change under 0.001 on every coordinate and on the max distance is ignored unless the
		// call is forced or a refresh is pending.
		if (_bForce || this.m_bRefreshThisFrame || Math.Abs(this.m_lastJoinStart.x - _startx) > 0.001f || Math.Abs(this.m_lastJoinStart.y - _starty) > 0.001f || Math.Abs(this.m_lastJoinEnd.x - _endx) > 0.001f || Math.Abs(this.m_lastJoinEnd.y - _endy) > 0.001f || Math.Abs(this.m_lastMaxDist - _maxDist) > 0.001f)
		{
			this.m_bRefreshThisFrame = false;
			this.m_lastJoinStart.x = _startx;
			this.m_lastJoinStart.y = _starty;
			this.m_lastJoinEnd.x = _endx;
			this.m_lastJoinEnd.y = _endy;
			this.m_lastMaxDist = _maxDist;
			if (this.m_owner.transform.localScale.x < 0f)
			{
				// A mirrored owner reflects only the end x about its own x: an owner at x 10 and
				// an end at x 12 give 8.
				_endx = this.m_owner.x + (this.m_owner.x - _endx);
			}
			// The x and y of m_offset shift the start, and z and w shift the end.
			this.m_visual.Orientate(_startx + this.m_offset.x, _starty + this.m_offset.y, _endx + this.m_offset.z, _endy + this.m_offset.w, _maxDist);
		}
		this.m_visual.SpecificDraw();
	}

	public void AddStartOffset(bool _bStartOffset)
	{
		this.m_visual.AddStartOffset(_bStartOffset);
	}

	public void AddEndOffset(bool _bEndOffset)
	{
		this.m_visual.AddEndOffset(_bEndOffset);
	}
}
