/*
 * Asset of per-channel tick settings: a tick period and offset, plus an optional AnimationCurve
 * signal with its own time factor and offset.
 */
using UnityEngine;

public class BtmTickManagerSettings : ScriptableObject {

    public ChannelInfo[] channelInfos;

    [System.Serializable]
    public class ChannelInfo
    {
        public float tickTime = 1;
        public float tickTimeOffset = 0;
        public bool useCustomSignal = false;
        public AnimationCurve customSignal = null;
        public float customSignalTimeFactor = 1;
        public float customSignalOffset = 0;
    }
}
