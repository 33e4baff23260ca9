using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A value from start to middle over the first half of the steps, then from middle to end.
/// </summary>
[Serializable]
public class InterpolationFloat
{
    public float m_start;

    public float m_middle;

    public float m_end;

    private Dictionary<int, float> m_values = new Dictionary<int, float>();

    public void AddInterpolation(int i, int half, float t)
    {
        m_values[i] = i < half ? Mathf.Lerp(m_start, m_middle, t) : Mathf.Lerp(m_middle, m_end, t);
    }

    public float GetValue(int i)
    {
        return m_values[i];
    }
}
