/*
 * When AddFeedback is called, shows a particle flying from each linked switch to a switch
 * observer, and plays full or empty feedback on ghost switches of the same id. Each flight is a
 * SwitchLinkFeedbackItem that owns one looping feedback handle. Each frame, LateUpdateManaged
 * moves every item along a smoothed path and drops those that report done, and Destroy stops
 * whatever is left. SwitchLinkMaterialTable picks the particle material for a switch icon id.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchLinkFeedbackManager
{
    private const int GhostSwitchID = BtmBlockPalette.GhostSwitchID;

    private BtmLevel level;

    private List<SwitchLinkFeedbackItem> items = new List<SwitchLinkFeedbackItem>(10);
    private List<SwitchLinkFeedbackItem> itemsDone = new List<SwitchLinkFeedbackItem>(10);

    private List<BtmBlockSwitch> switchOnHelper = new List<BtmBlockSwitch>(10);
    private List<BtmBlockSwitch> switchOffHelper = new List<BtmBlockSwitch>(10);

    
    public SwitchLinkFeedbackManager(BtmLevel _level)
    {
        level = _level;
    }

    /// <summary>
    /// Depth used for both ends of every flight, overriding the anchors' own z.
    /// </summary>
    static float FeedbackZ = -12.0f;
    public void AddFeedback(BlockSwitchObserver _to)
    {
        // Nothing is shown when the gameplay flag is off, the observer has no switch id, or the
        // level is inactive.
        if (!BtmGameplayTable.Current.SwitchLinkFeedbackActivated)
        {
            return;
        }

        BtmBlockSwitch.SwitchIconID id = _to.GetSwitchID();
        if (id == BtmBlockSwitch.SwitchIconID.None)
        {
            return;
        }

        if (!level.Activated)
        {
            return;
        }

        BtmLevelScreen toScreen = _to.getScreen();

        switchOnHelper.Clear();
        switchOffHelper.Clear();

        for (int i = 0; i < level.Switches.Count; i++)
        {
            BtmBlockSwitch bs = level.Switches[i];
            // Every switch with the observer's id that allows link feedback gets its own flight.
            if (bs.SwitchID == id && bs.AllowLinkFeedback)
            {
                SwitchLinkFeedbackItem item = new SwitchLinkFeedbackItem();

                float flightTime = BtmGameplayTable.Current.SwitchActivatedBlockBlinkTime;

                Vector3 from = _to.GetLinkAnchor();
                Vector3 to = bs.GetLinkAnchor();

                from.z = FeedbackZ;
                to.z = FeedbackZ;

                // Both anchors, the observer's and the switch's, must lie on the current screen.
                bool bSameScreen = level.CurrentScreen.Contains(from.x, from.y) && level.CurrentScreen.Contains(to.x, to.y);

                if (!bSameScreen)
                {
                    float distance = Vector3.Magnitude(from - to);
                    float speed = BtmGameplayTable.Current.SwitchLinkFeedbackSpeedBetweenScreen;
                    // Off-screen flights take time in proportion to distance, so the setting acts
                    // as seconds per unit. Example: a distance of 20 at 0.05 gives 1 s.
                    flightTime = distance * speed;
                }

                // The argument order makes the flight start at the switch anchor (to) and end at
                // the observer anchor (from), on the observer's screen.
                item.Init(to, from, flightTime, bs.SwitchID, true ,toScreen);              
                items.Add(item);

                // Ghost switches are split by active state, so one feedback kind can be chosen for
                // the whole set below.
                if (bs.ID == GhostSwitchID)
                {
                    if (bs.IsSwitchActive())
                    {
                        switchOnHelper.Add(bs);
                    }
                    else
                    {
                        switchOffHelper.Add(bs);
                    }
                }
            }
        }

        if (switchOnHelper.Count > 0 || switchOffHelper.Count > 0)
        {
            // Full feedback plays only when every matched ghost switch is active. If any is
            // inactive, only the inactive ones play the empty feedback. Example: with three ghost
            // switches and one of them off, only that one plays empty.
            if (switchOffHelper.Count == 0)
            {
                for (int i = 0; i < switchOnHelper.Count; i++)
                {
                    BtmBlockSwitch bs = switchOnHelper[i];
                    Manager.feedback.play(FeedbackBank.block.switchGhostFull, bs.getScreen(), bs.position, bs);
                }
            }
            else
            {
                for (int i = 0; i < switchOffHelper.Count; i++)
                {
                    BtmBlockSwitch bs = switchOffHelper[i];
                    Manager.feedback.play(FeedbackBank.block.switchGhostEmpty, bs.getScreen(), bs.position, bs);
                }
            }

            switchOnHelper.Clear();
            switchOffHelper.Clear();
        }        
    }

    private class SwitchLinkFeedbackItem
    {
        private Vector3 from;
        private Vector3 to;

        Vector3 pos;

        private float time;
        private float timeLeft;

        private bool playEndParticle;
        BtmLevelScreen endScreen;

        FeedbackManager.LoopInstance feedbackH;

        public SwitchLinkFeedbackItem()
        {

        }

        public void Init(Vector3 _from, Vector3 _to, float _time, BtmBlockSwitch.SwitchIconID _enumSwitchID, bool _bPlayEndParticle, BtmLevelScreen _endScreen)
        {
            from = _from;
            to = _to;
            time = _time;
            timeLeft = _time;
            endScreen = _endScreen;
            // The flight particle is played with no screen, at the start point.
            feedbackH = Manager.feedback.play(FeedbackBank.block.switchLink, null, _from);
            if (feedbackH != null)
            {
                // A handle without a particle is stopped at once. A handle with no ParticleSystem
                // keeps running, but playEndParticle stays false, so no end particle plays.
                if (feedbackH.particle == null)
                {
                    Manager.feedback.stop(ref feedbackH);
                    return;
                }

                if (feedbackH.particle.ParticleSystem == null)
                {
                    return;
                }

                feedbackH.particle.ParticleSystem.renderer.material = FeedbackBank.block.switchLinkMaterialTable.GetMaterial(_enumSwitchID);
                feedbackH.particle.ParticleSystem.startColor = Color.white;

                playEndParticle = _bPlayEndParticle;
            }
        }

        public bool Update()
        {
            // Once time is up, the handle is stopped and the end particle plays a single time, at
            // the end point on the end screen.
            if (timeLeft <= 0.0f)
            {
                Manager.feedback.stop(ref feedbackH);

                if (playEndParticle)
                {
                    playEndParticle = false;
                    Manager.feedback.play(FeedbackBank.block.switchLinkEnd, endScreen, to);
                }
            }

            // The item reports done only when its handle is null.
            if (feedbackH == null)
            {
                return true;
            }

            timeLeft -= Time.deltaTime;

            // Fraction of the flight elapsed, clamped to the range 0 to 1. Example: time 1 and
            // timeLeft 0.25 give 0.75 before smoothing.
            float timeCoef = 1.0f - Mathf.Clamp(timeLeft / time, 0.0f, 1.0f);

            timeCoef = MathfExt.Smooth(timeCoef);

            pos = Vector3.Lerp(from, to, timeCoef);

            feedbackH.position = pos;

            return false;
        }

        public void Stop()
        {
            Manager.feedback.stop(ref feedbackH);
        }
    }

    public void LateUpdateManaged()
    {
        if (items.Count > 0)
        {
            for(int i = 0; i < items.Count; i++)
            {
                SwitchLinkFeedbackItem item = items[i];
                // Finished items are collected and removed after the loop, so indices stay valid
                // while iterating.
                if (item.Update())
                {
                    itemsDone.Add(item);
                }
            }            
        }      
        if (itemsDone.Count > 0)
        {
            for (int i = 0; i < itemsDone.Count; i++)
            {
                // Removal is by reference, with one list search per finished item.
                items.Remove(itemsDone[i]);
            }
            itemsDone.Clear();
        }
    }

    public void Destroy()
    {
        // Items still in flight stop their looping particle.
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Stop();
        }
        items.Clear();
        itemsDone.Clear();
    }
}

[System.Serializable]
public class SwitchLinkMaterialTableItem
{
    public BtmBlockSwitch.SwitchIconID id;

    public Material material;
}

public class SwitchLinkMaterialTable : BaseScriptableObject
{
    public Material defaultMaterial;
    public SwitchLinkMaterialTableItem[] table;

    public Material GetMaterial(BtmBlockSwitch.SwitchIconID _id)
    {
        if (table != null)
        {
            for (int i = 0; i < table.Length; i++)
            {
                // The first entry with a matching id wins, even if its material is null. With no
                // match or no table, the method falls back to defaultMaterial.
                if (table[i].id == _id)
                {
                    return table[i].material;
                }
            }
        }

        return defaultMaterial;
    }
}
