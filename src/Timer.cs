/*
 * Adds up the time passed to Update, fires OnElapsed when the total reaches m_period, and then
 * restarts from zero, dropping any leftover. When m_maxRandomPeriod is nonzero, each elapse picks
 * the next period in the min to max range; for example, 5 to 10 might give 7.3.
 */
using UnityEngine;
using System;

[Serializable]
public class Timer
{
    public float m_minRandomPeriod;

    public float m_maxRandomPeriod;

    public float m_period;

    public Action OnElapsed;

    private float m_time;
    public Timer(float period, float minRandomPeriod = 0, float maxRandomPeriod = 0)
    {
        m_period = period;
        m_minRandomPeriod = minRandomPeriod;
        m_maxRandomPeriod = maxRandomPeriod;
    }

    public void Update(float deltaTime)
    {
        m_time += deltaTime;

        if (m_time >= m_period)
        {
            if (OnElapsed != null)
            {
                OnElapsed();
            }

            m_time = 0;

            if (!Mathf.Approximately(m_maxRandomPeriod, 0.0f))
            {
                m_period = UnityEngine.Random.Range(m_minRandomPeriod, m_maxRandomPeriod);
            }
        }
    }

    public void Reset()
    {
        m_time = 0;
    }
}
