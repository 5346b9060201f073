/*
 * Shows one side of a shield for a block near the owner and hides it once that block moves off.
 * impulseBlock stores the block, records the squared distance between block and owner along the
 * item's axis, then calls show. With autoEnd, the impulse animation plays once and then
 * deactivates the object, and Update does no checking. Otherwise the appear animation plays, then
 * idle. Each Update hides the item when the block is gone, invisible, farther away than at the
 * start, or no longer aligned with the owner.
 */
using UnityEngine;

public class PsychobotShieldItem : BaseMonoBehaviour
{
	public int dirId { get; set; }

	public PsychobotShield shield { get; set; }

	public void hide(bool _bInstant = false)
	{
		// A non-instant hide of an item that is already hidden does nothing and leaves the block
		// set; an instant hide always runs.
		if (!_bInstant && !this.visible)
		{
			return;
		}
		this.visible = false;
		if (!_bInstant)
		{
			this.anim.Play(this.anim.nodeDisappear, true, new AnimationPlayerBase.OnAnimDone(this.onHideDone), true, AnimationPlayerBase.AnimSense.Backward);
		}
		else
		{
			this.onHideDone();
		}
		this.block = null;
	}

	private void onHideDone()
	{
		base.gameObject.SetActive(false);
	}

	private void onImpulseDone()
	{
		// Hidden again, so the next impulseBlock shows the item.
		this.visible = false;
		base.gameObject.SetActive(false);
	}

	public void show(bool _bInstant, bool _bForce = false)
	{
		if (!_bForce && this.visible)
		{
			return;
		}
		this.visible = true;
		base.gameObject.SetActive(true);
		Manager.feedback.play(FeedbackBank.psy.shieldShow, this.shield.Owner.getScreen(), this.shield.Owner.position, this.shield.Owner);
		if (this.autoEnd)
		{
			this.anim.Play(this.anim.nodeImpulse, true, new AnimationPlayerBase.OnAnimDone(this.onImpulseDone), true, AnimationPlayerBase.AnimSense.Default);
		}
		else
		{
			this.anim.Play(this.anim.nodeAppear, false, null, false, AnimationPlayerBase.AnimSense.Default);
			this.anim.PlayQueued(this.anim.nodeIdle, QueueMode.CompleteOthers);
		}
	}

	public void Update()
	{
		if (this.autoEnd)
		{
			return;
		}
		this.detectHide();
	}

	private void detectHide()
	{
		bool shouldHide = false;
		if (this.block == null)
		{
			shouldHide = true;
		}
		else
		{
			// North and South compare y, West and East compare x; any other id leaves the item shown
			// while a block is set.
			switch (this.dirId)
			{
			case (int)ActorBase.eDir.North:
			case (int)ActorBase.eDir.South:
				// Example for North: a block at y 5 and an owner at y 3 gave sqrDeltaPos 4. A
				// block at y 6 gives 9, which is above 4, so the item hides; moving closer keeps
				// it shown.
				shouldHide = this.itemShouldHide(this.block.y, this.shield.Owner.y, false);
				break;
			case (int)ActorBase.eDir.West:
			case (int)ActorBase.eDir.East:
				shouldHide = this.itemShouldHide(this.block.x, this.shield.Owner.x, true);
				break;
			}
		}
		if (shouldHide)
		{
			this.hide(false);
		}
	}

	private bool itemShouldHide(float _blockCoord, float _ownerCoord, bool _horizontal)
	{
		if (this.block == null)
		{
			return true;
		}
		if (!this.block.Visible)
		{
			return true;
		}
		float delta = _blockCoord - _ownerCoord;
		delta *= delta;
		return delta > this.sqrDeltaPos || !this.block.m_collider.AlignedTo(this.shield.Owner.m_collider, _horizontal, 0f);
	}

	public void impulseBlock(BtmBlockBase _block, bool _bAutoEnd)
	{
		this.autoEnd = _bAutoEnd;
		this.block = _block;
		this.computeInitialSqrDeltaDist();
		this.show(false, false);
	}

	/// <summary>
	/// Any dirId other than the four directions leaves sqrDeltaPos at its previous value.
	/// </summary>
	private void computeInitialSqrDeltaDist()
	{
		switch (this.dirId)
		{
		case (int)ActorBase.eDir.North:
		case (int)ActorBase.eDir.South:
		{
			float delta = this.block.y - this.shield.Owner.y;
			this.sqrDeltaPos = delta * delta;
			break;
		}
		case (int)ActorBase.eDir.West:
		case (int)ActorBase.eDir.East:
		{
			float delta = this.block.x - this.shield.Owner.x;
			this.sqrDeltaPos = delta * delta;
			break;
		}
		}
	}

	public tk2dSprite visual;

	public PsychobotShieldAnimationPlayer anim;

	private BtmBlockBase block;

	private bool autoEnd;

	private float sqrDeltaPos;

	private bool visible;
}
