/*
 * Chains animation nodes and nested sequences into a timed run whose coroutines all run on a
 * MonoBehaviour the caller passes in. Each AnimationSequenceNode starts its animation node, or its
 * subSequence when it has no node, and returns what the sequence loop should wait on. The loop
 * yields only on non-null instructions, so a node with nothing to wait for starts in the same
 * frame as the next node. goToStart and goToEnd set every node to its start or end without playing
 * it.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class AnimationSequenceNode {

	public AnimationNode 	node;
	public AnimationSequence	subSequence;
	public bool	waitForEnd;
	public float 	delay;

	/// <summary>
	/// A node with an animation waits for delay, plus the clip length when waitForEnd is set. For
	/// example, delay 0.5 and length 2 give a 2.5 s wait. A null return means no wait.
	/// </summary>
	public YieldInstruction play(MonoBehaviour _coroutineHolder) {
		if (node) {
			node.play(false, false);
			float totalDelay = delay;
			if (waitForEnd) totalDelay += node.length;
			return totalDelay > 0f ? new WaitForSeconds(totalDelay) : null;
		} else {
			if (waitForEnd) {
				// Waiting on the returned Coroutine covers the whole subsequence and then the
				// delay.
				return _coroutineHolder.StartCoroutine(playSubSequenceCoroutine(_coroutineHolder));
			} else {
				subSequence.play(_coroutineHolder);
				return delay > 0f ? new WaitForSeconds(delay) : null;
			}
		}
	}

	IEnumerator playSubSequenceCoroutine(MonoBehaviour _coroutineHolder) {
		yield return subSequence.play(_coroutineHolder);
		yield return new WaitForSeconds(delay);
	}

	public void goToStart() {
		if (node) node.goToStart();
		else subSequence.goToStart();
	}

	public void goToEnd() {
		if (node) node.goToEnd();
		else subSequence.goToEnd();
	}
}

[Serializable]
public class AnimationSequence {

	public AnimationSequenceNode[]	nodes;

	public Coroutine play(MonoBehaviour _coroutineHolder) {
		return _coroutineHolder.StartCoroutine(playCoroutine(_coroutineHolder));
	}

	IEnumerator playCoroutine(MonoBehaviour _coroutineHolder) {
		for (int i = 0; i < nodes.Length; ++i) {
			AnimationSequenceNode node = nodes[i];
			YieldInstruction instruction = node.play(_coroutineHolder);
			if (instruction != null) yield return instruction;
		}
	}

	public void goToStart() {
		for (int i = 0; i < nodes.Length; ++i) {
			AnimationSequenceNode node = nodes[i];
			node.goToStart();
		}
	}

	public void goToEnd() {
		for (int i = 0; i < nodes.Length; ++i) {
			AnimationSequenceNode node = nodes[i];
			node.goToEnd();
		}
	}
}
