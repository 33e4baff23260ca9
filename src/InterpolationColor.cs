using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A color from start to middle over the first half of the steps, then from middle to end.
/// </summary>
[Serializable]
public class InterpolationColor
{
    public Color m_start;

    public Color m_middle;

    public Color m_end;

    private Dictionary<int, Color> m_values = new Dictionary<int, Color>();

    public void AddInterpolation(int i, int half, float t)
    {
        m_values[i] = i < half ? Color.Lerp(m_start, m_middle, t) : Color.Lerp(m_middle, m_end, t);
    }

    public Color GetValue(int i)
    {
        return m_values[i];
    }
}
