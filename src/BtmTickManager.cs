/*
 * Drives per-channel timing signals for observer blocks. Each channel in the gameplay settings
 * either ticks at a fixed period or follows a custom curve, ticking whenever the curve's value
 * changes. A tick notifies every observer registered on that channel and advances a counter that
 * cycles through 0 to 3. Update must be called once per frame, and observers read the counter
 * through TickId.
 */
using System.Collections.Generic;
using UnityEngine;

public class BtmTickManager 
{
    /// <summary>
    /// Frames longer than this are skipped for custom-signal channels only; fixed-period channels
    /// still count them down.
    /// </summary>
    const float maxDt = 1.28f;
    private BtmLevel m_level;

    private BtmTickManagerSettings m_settings;
    private int m_channelCount;
    private int[] m_tickCount;
    private float[] m_timers;
    private float[] m_values;
    private float[] m_valuesOld;
    private List<OrientedBlockWithSwitchElectricBase>[] m_observers;


    public BtmTickManager(BtmLevel _level)
	{
        m_level     = _level;
        m_settings = m_level.Main.GameplayTable.m_tickManagerSetting;
        m_channelCount = m_settings.channelInfos.Length;

        m_timers    = new float[m_channelCount];
        m_values    = new float[m_channelCount];
        m_valuesOld = new float[m_channelCount];
        m_tickCount = new int[m_channelCount];
        m_observers = new List<OrientedBlockWithSwitchElectricBase>[m_channelCount];
        
        // The starting value is sampled 0.01 before the timer's start, so the first Update
        // compares the curve against a value taken just before the offset.
        float offset = -0.01f;
        for (int i = 0; i < m_channelCount; ++i)
        {
            m_observers[i] = new List<OrientedBlockWithSwitchElectricBase>(10);

            if (m_settings.channelInfos[i].useCustomSignal)
            {
                m_timers[i] = m_settings.channelInfos[i].customSignalOffset;
                m_values[i] = m_settings.channelInfos[i].customSignal.Evaluate(m_timers[i] + offset);
            }
            else
            {
                m_timers[i] = m_settings.channelInfos[i].tickTimeOffset;
            }
        }        
	}

    /// <summary>
    /// Channel ids here are 0-based, unlike the observers' 1-based TickChannel.
    /// </summary>
    public int TickId(int _channelId)
    {
        return m_tickCount[_channelId];
    }

    public void RegisterObserver(OrientedBlockWithSwitchElectricBase _observer)
    {
        // TickChannel is 1-based, so 0 or a number past the channel count leaves the observer
        // unregistered.
        if (_observer.TickChannel > 0 && _observer.TickChannel <= m_channelCount)
            m_observers[_observer.TickChannel - 1].Add (_observer);
    }

    public void UnregisterObserver(OrientedBlockWithSwitchElectricBase _observer)
    {
        if (_observer.TickChannel > 0 && _observer.TickChannel <= m_channelCount)
            m_observers[_observer.TickChannel - 1].Remove (_observer);
    }

    private void NotifyObservers(int _channelId)
    {
        List<OrientedBlockWithSwitchElectricBase> list = m_observers[_channelId];
        for (int i = 0, iSize = list.Count; i < iSize; ++i)
        {
            OrientedBlockWithSwitchElectricBase observer = list[i];
            observer.Notify (this);
        }
    }

    public void Update()
    {
        float dt = Time.deltaTime;

        for(int i = 0; i < m_timers.Length; ++i)
        {
            if (m_settings.channelInfos[i].useCustomSignal)
            {
                if (dt > maxDt)
                    continue;

                // Example: with a time factor of 2, a 0.1 s frame advances the curve by 0.05.
                m_timers[i] += dt / m_settings.channelInfos[i].customSignalTimeFactor;
               
                m_valuesOld[i] = m_values[i];
                m_values[i] = m_settings.channelInfos[i].customSignal.Evaluate(m_timers[i]);

                // Any exact change in value counts as a tick, whether the value goes up or down.
                if (m_valuesOld[i] != m_values[i])
                {
                    // Observers are notified before the counter advances, so TickId read inside
                    // Notify returns the previous count.
                    NotifyObservers(i);
                    m_tickCount[i] = (m_tickCount[i] + 1) % 4;
                }
            }
            else
            {
                m_timers[i] -= dt;
                // At most one tick happens per frame, because the period is added only once. A
                // frame spanning several periods leaves the timer negative, and it ticks again
                // next frame. Example: with tickTime 0.5, timer 0.1 and dt 0.3, the timer drops to
                // -0.2 and then becomes 0.3 after the tick.
                if (m_timers[i] < 0.0f)
                {
                    m_timers[i] += m_settings.channelInfos[i].tickTime;
                    NotifyObservers(i);
                    m_tickCount[i] = (m_tickCount[i] + 1) % 4;
                }
            }
        }
    }

}
