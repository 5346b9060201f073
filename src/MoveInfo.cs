/*
 * Describes one block's timed move: start and end positions, grid direction and timing.
 */
using UnityEngine;

public class MoveInfo {

	public BtmBlockBase block;

	public Vector2 from = Vector2.zero;
	public Vector2 to = Vector2.zero;

	public int dirx;
	public int diry;

	public float time = 0f;
	public float timeLeft;
	public float timeElapsed = 0f;

	public bool scaleMove;
}
