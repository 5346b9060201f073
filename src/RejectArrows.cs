/*
 * Drives one RejectArrow per direction, stored by ActorBase.eDir index. Awake fills and
 * initialises the array, and Start pushes the serialized colours and trail UV scale; the
 * live-tweak setters push them again on change. ShowBaseArrows places the arrows around an actor
 * at Neighbour offsets times _scale and shows those whose bit is set in the mask, optionally
 * fading alpha along fadeInCurve. Trails are shown per direction or by mask, and Hide clears both
 * and stops every running fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RejectArrows : MonoBehaviour
{
	public RejectArrow RejectN;
	public RejectArrow RejectS;
	public RejectArrow RejectE;
	public RejectArrow RejectW;

	protected ActorBase m_actorSurrounded;
	protected RejectArrow[] m_arrows = new RejectArrow[(int)ActorBase.eDir.Count];

	[SerializeField, HideInInspector]
	private Color baseArrowColor = Color.white;

	[SerializeField, HideInInspector]
	private Color trailArrowColor = Color.white;

	[HideInInspector, SerializeField]
	private float trailArrowUvScale = 1f;

	public AnimationCurve fadeInCurve = AnimationCurve.Linear(0, 0, 1, 1);

	[BtmEditorLiveTweakData("BaseArrowColor")]
	public Color BaseArrowColor {
		get { return baseArrowColor; }
		set {
			baseArrowColor = value;
			applyBaseArrowColor();
		}
	}

	[BtmEditorLiveTweakData("TrailArrowColor")]
	public Color TrailArrowColor {
		get { return trailArrowColor; }
		set {
			trailArrowColor = value;
			applyTrailArrowColor();
		}
	}

	[BtmEditorLiveTweakData("TrailArrowUvScale")]
	public float TrailArrowUvScale {
		get { return trailArrowUvScale; }
		set {
			trailArrowUvScale = value;
			applyTrailUvScale();
		}
	}

	/// <summary>
	/// Every index below eDir.Count must be filled by the four assignments before the loop calls
	/// Init on it.
	/// </summary>
	void Awake() {
		//order
		m_arrows[(int)ActorBase.eDir.North] = RejectN;
		m_arrows[(int)ActorBase.eDir.South] = RejectS;
		m_arrows[(int)ActorBase.eDir.East] = RejectE;
		m_arrows[(int)ActorBase.eDir.West] = RejectW;

		for (int iI = 0; iI < (int)ActorBase.eDir.Count; ++iI) {
			m_arrows[iI].Init();
			m_arrows[iI].Dir(iI);
			m_arrows[iI].ShowTrail(false);
		}
	}

	void Start() {
		applyBaseArrowColor();
		applyTrailArrowColor();
		applyTrailUvScale();
	}

	void applyBaseArrowColor() {
		for (int iI = 0; iI < (int)ActorBase.eDir.Count; ++iI) {
			m_arrows[iI].SetBaseColor(BaseArrowColor);
		}
	}

	void applyTrailArrowColor() {
		for (int iI = 0; iI < (int)ActorBase.eDir.Count; ++iI) {
			m_arrows[iI].SetTrailColor(TrailArrowColor);
		}
	}

	void applyTrailUvScale() {
		for (int iI = 0; iI < (int)ActorBase.eDir.Count; ++iI) {
			m_arrows[iI].TrailUvScale = TrailArrowUvScale;
		}
	}

	/// <summary>
	/// Bit i of _dirMask selects direction i; a mask of 5 shows directions 0 and 2. A null _around
	/// leaves the positions unchanged and only changes visibility, which Hide relies on.
	/// </summary>
	public void ShowBaseArrows(ActorBase _around, int _dirMask, float _scale, bool _fadeIn = false, bool _flip = false) {
		m_actorSurrounded = _around;

		for (int iI = 0; iI < (int)ActorBase.eDir.Count; ++iI) {
			RejectArrow arrow = m_arrows[iI];

			int iXOffset = ActorBase.Neighbour[iI, 0];
			int iYOffset = ActorBase.Neighbour[iI, 1];

			if (_around != null) {
				arrow.InitPosition(_around.x + (_scale * iXOffset), _around.y + (_scale * iYOffset));
			}

			bool bShow = (_dirMask & (1 << iI)) > 0;

			arrow.ShowBasis(bShow, _flip);
		}

		if (_fadeIn) {
			StartCoroutine(fadeIn());
		} else {
			setAlpha(1);
		}
	}

	/// <summary>
	/// The fade lasts until the time of the curve's last key; the default curve gives 1 second from
	/// 0 to 1. Alpha is set to 1 at the end whatever the curve's final value.
	/// </summary>
	IEnumerator fadeIn() {
		float timer = 0;
		float time = fadeInCurve.keys[fadeInCurve.length - 1].time;

		while (timer < time) {
			setAlpha(fadeInCurve.Evaluate(timer));
			timer += Time.deltaTime;

			yield return null;
		}

		setAlpha(1f);
	}

	void setAlpha(float _alpha) {
		for (int i = 0; i < (int)ActorBase.eDir.Count; ++i) {
			m_arrows[i].alpha = _alpha;
		}
	}

	public void ShowBaseArrow(int _dirId, bool _bShow, bool _flip = false) {
		m_arrows[_dirId].ShowBasis(_bShow, _flip);
	}

	public void ActivateBaseArrow(int _dirId, bool _bValue) {
		m_arrows[_dirId].SetBasisActive(_bValue);
	}

	public void ActivateBaseArrows(int _dirMask) {
		for (int iI = 0; iI < (int)ActorBase.eDir.Count; ++iI) {
			if ((_dirMask & (1 << iI)) > 0) {
				m_arrows[iI].SetBasisActive(true);
			} else {
				m_arrows[iI].SetBasisActive(false);
			}
		}
	}

	public bool IsBaseArrowVisible(int _dirId) {
		return m_arrows[_dirId].IsBasisVisible();
	}

	public bool IsTrailVisible(int _dirId) {
		return m_arrows[_dirId].IsTrailVisible();
	}

	public bool IsAnyTrailVisible() {
		for (int dir = 0; dir < (int)ActorBase.eDir.Count; ++dir) {
			if (IsTrailVisible(dir)) {
				return true;
			}
		}

		return false;
	}

	public bool IsBaseArrowActivated(int _dirId) {
		return IsBaseArrowVisible(_dirId) && m_arrows[_dirId].IsBasisActive();
	}

	/// <summary>
	/// Clearing the base arrows also resets alpha to 1, and StopAllCoroutines then halts any base
	/// or trail fade in progress.
	/// </summary>
	public void Hide(bool _baseArrow, bool _trails) {
		if (_baseArrow) {
			ShowBaseArrows(null, 0, 0);
		}

		if (_trails) {
			ShowTrails(0);
		}

		StopAllCoroutines();
	}

	/// <summary>
	/// Returns early when the trail is already in the requested state, so a fade starts only when a
	/// hidden trail is actually shown.
	/// </summary>
	public void ShowTrail(int _dirId, bool _bValue, bool _bFadeInOut, bool _flip = false) {
		if (m_arrows[_dirId].IsTrailVisible() == _bValue) {
			return;
		}

		m_arrows[_dirId].ShowTrail(_bValue, _flip);

		if (_bFadeInOut && _bValue) {
			StartCoroutine(fadeInOutTrail(_dirId, _bValue, 2));
		}
	}

	/// <summary>
	/// Time advances at _speed times real time, so the value 2 passed by ShowTrail finishes the
	/// default curve in 0.5 seconds.
	/// </summary>
	IEnumerator fadeInOutTrail(int _dirId, bool _bFadeIn, float _speed) {
		float timer = 0;
		float time = fadeInCurve.keys[fadeInCurve.length - 1].time;

		while (timer < time) {
			m_arrows[_dirId].alphaTrail = fadeInCurve.Evaluate(timer);
			timer += Time.deltaTime * _speed;

			yield return null;
		}

		m_arrows[_dirId].alphaTrail = 1f;
	}

	public void ShowTrails(int _dirMask, bool _flip = false) {
		for (int iI = 0; iI < (int)ActorBase.eDir.Count; ++iI) {
			if ((_dirMask & (1 << iI)) > 0) {
				m_arrows[iI].ShowTrail(true, _flip);
			} else {
				m_arrows[iI].ShowTrail(false, _flip);
			}
		}
	}
}
