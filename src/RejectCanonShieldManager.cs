/*
 * Pools and tracks two kinds of shield effect that follow actors. Reject-cannon shields are kept
 * in a list that allows several per actor. Attraction shields are kept in a dictionary keyed by
 * the followed actor, so each actor has at most one. Instances are reused from stacks and
 * instantiated from palette prefabs only when a stack is empty. Stopping hands the shield a done
 * callback, and that callback removes it from the active set and pushes it back into its pool;
 * OnLevelUnloaded force-stops everything still active.
 */
using UnityEngine;
using System.Collections.Generic;

public class RejectCanonShieldManager
{
    private RejectCanonShield Prefab;
    private AttractShield AttractPrefab;

    private BtmMain main;

    private Stack<RejectCanonShield> canonShieldsPool = new Stack<RejectCanonShield>(10);
    private List<RejectCanonShield> activeCanonShieldsPool = new List<RejectCanonShield>(10);

    private Stack<AttractShield> attractShieldsPool = new Stack<AttractShield>(10);
    /// <summary>
    /// Keyed by followed actor. An entry stays until _onAttractShieldDone runs, not merely until
    /// Stop is called.
    /// </summary>
    private Dictionary<ActorBase, AttractShield> activeAttractShieldsPool = new Dictionary<ActorBase, AttractShield>(10);

    public RejectCanonShieldManager(BtmMain _main)
    {
        main = _main;
        Prefab = _main.GameplayTable.m_decorationPalette.GetItem(eDecorationSlot.RejectCanonShield).GetComponent<RejectCanonShield>();
        AttractPrefab = _main.GameplayTable.m_decorationPalette.GetItem(eDecorationSlot.AttractShield).GetComponent<AttractShield>();
    }

    public void StartCanonShield(ActorBase _actorToFollow, eDirection _direction)
    {
        RejectCanonShield instance;
        // There is no check for a shield already following this actor, so repeated calls stack
        // several shields on it.
        if (canonShieldsPool.Count > 0)
        {
            instance = canonShieldsPool.Pop();
        }
        else
        {
            instance = GameObject.Instantiate(Prefab);
        }

        activeCanonShieldsPool.Add(instance);
        instance.Show(_actorToFollow, _direction);
    }

    public void StopShield(ActorBase _actorToUnfollow)
    {
        RejectCanonShield instance = null;

        // Each call stops only the first shield found for the actor.
        for (int i = 0; i < activeCanonShieldsPool.Count; ++i)
        {
            RejectCanonShield item = activeCanonShieldsPool[i];
            if (item.FollowingActor == _actorToUnfollow)
            {
                instance = item;
                break;
            }
        }

        if (instance != null)
        {
            // Removed here already, so the done callback's Remove finds nothing and only pushes
            // the shield back into the pool.
            activeCanonShieldsPool.Remove(instance);
            // The done callback puts the shield back in the pool once it has faded out.
            instance.Stop(_onCanonShieldDone, main.Rewinding);

            // The disappear feedback plays only when a shield was found.
            Manager.feedback.play(FeedbackBank.block.canonShieldDisapear, _actorToUnfollow.getScreen(), _actorToUnfollow.position);
        }
    }

    public void StartAttractionShield(float _time, ActorBase _actorToFollow, ActorBase _attractionSource)
    {
        AttractShield instance;
        // An actor that already has an attraction shield, including one still stopping, keeps it,
        // and the new time and source are ignored.
        if (activeAttractShieldsPool.TryGetValue(_actorToFollow, out instance))
        {
            return;
        }

        if (attractShieldsPool.Count > 0)
        {
            instance = attractShieldsPool.Pop();
        }
        else
        {
            instance = GameObject.Instantiate(AttractPrefab);
        }

        activeAttractShieldsPool.Add(_actorToFollow, instance);
        instance.Show(_time, _actorToFollow, _attractionSource);
    }

    public void UpdateAttractionShield(ActorBase _actorToFollow, float _scale, float _dx, float _dy)
    {
        // Uniform scale: the single value is used for both axes.
        UpdateAttractionShield(_actorToFollow, _scale, _scale, _dx, _dy);
    }

    public void UpdateAttractionShield(ActorBase _actorToFollow, float _scalex, float _scaley, float _dx, float _dy)
    {
        AttractShield instance;
        // Does nothing if the actor has no active attraction shield.
        if (activeAttractShieldsPool.TryGetValue(_actorToFollow, out instance))
        {
            instance.UpdateManaged(_scalex, _scaley, _dx, _dy);
        }
    }

    public void StopAttractionShield(ActorBase _actorToFollow, bool _bForced = false)
    {
        AttractShield instance;
        if (activeAttractShieldsPool.TryGetValue(_actorToFollow, out instance))
        {
            instance.Stop(_onAttractShieldDone, _bForced);
        }
    }

    public void OnLevelUnloaded()
    {
        if (activeCanonShieldsPool.Count > 0)
        {
            int itemCount = activeCanonShieldsPool.Count;
            // The count is read again after every Stop, so the loop advances only as
            // _onCanonShieldDone removes the first entry from the list.
            while (itemCount > 0)
            {
                activeCanonShieldsPool[0].Stop(_onCanonShieldDone, true);
                itemCount = activeCanonShieldsPool.Count;
            }
        }

        if (activeAttractShieldsPool.Count > 0)
        {
            int itemCount = activeAttractShieldsPool.Count;
            if (itemCount > 0)
            {
                // Shields are copied out first, because the done callback removes dictionary
                // entries and changing a Dictionary during foreach throws.
                List<AttractShield> shieldsToStop = new List<AttractShield>(itemCount);
                foreach (var pair in activeAttractShieldsPool)
                {
                    // The Unity object truth test skips entries whose shield is null or destroyed.
                    if (pair.Value)
                    {
                        shieldsToStop.Add(pair.Value);
                    }
                }

                for (int i = 0; i < shieldsToStop.Count; ++i)
                {
                    AttractShield shield = shieldsToStop[i];
                    shield.Stop(_onAttractShieldDone, true);
                }

                shieldsToStop.Clear();
            }
        }
    }

    protected void _onCanonShieldDone(RejectCanonShield _shield)
    {
        activeCanonShieldsPool.Remove(_shield);
        canonShieldsPool.Push(_shield);
    }

    protected void _onAttractShieldDone(AttractShield _shield)
    {
        // Removes by the shield's ActorToFollow, which must equal the key used in
        // StartAttractionShield for the entry to clear.
        activeAttractShieldsPool.Remove(_shield.ActorToFollow);
        attractShieldsPool.Push(_shield);
    }

}
