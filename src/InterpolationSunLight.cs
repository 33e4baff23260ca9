/*
 * Builds, on request in the editor, a day cycle of m_iteration steps and applies one step of it.
 * Each step has a pivot rotation slerped from m_from toward m_to, a sun yaw that swings out and
 * back, and per-step parameters passed to five interpolators. Step m_currentNumIteration is then
 * applied to this object, to its first child's Light and to the scene ambient light. Setting
 * m_isCalculate triggers one run from Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InterpolationSunLight : MonoBehaviour {

    public GameObject m_from;
    public GameObject m_to;
    public InterpolationColor m_sunLightColorInterpolator;
    public InterpolationFloat m_sunIntensityInterpolator;
    public InterpolationColor m_skyColorInterpolator;
    public InterpolationFloat m_skyIntensityInterpolator;
    public InterpolationColor m_ambientColorInterpolator;

    public float m_angleSunAfternoon;

    public int m_iteration;
    /// <summary>
    /// Indexes the arrays that Calculate fills, so it must lie between 0 and m_iteration - 1.
    /// </summary>
    public int m_currentNumIteration;

    public bool m_isCalculate;

    private Quaternion[] m_pivotRotations;
    private Vector3[] m_sunRotations;

    void Start () {
	
	}

    void Update()
    {
        if (m_isCalculate)
        {
            // The flag is cleared before calculating, so one tick in the inspector gives one run.
            m_isCalculate = false;
            Calculate();
        }
    }
	
    private void Calculate()
    {
        m_pivotRotations = new Quaternion[m_iteration];
        m_sunRotations = new Vector3[m_iteration];

        float step = 1.0f / m_iteration;
        float fromStep = 0.0f;
        
        // Half the steps, used for the outward and return sweep of the sun. Convert.ToInt32 rounds
        // half to even, so 10 gives 5 and 5 gives 2.
        int numIterationSunAfternoon = System.Convert.ToInt32(m_iteration * 0.5f);
        float intermediateStep = 1.0f / numIterationSunAfternoon;
        float intermediateParameter = 0.0f;
        float stepSunRotation = 0.0f;

        // With a zero or negative angle the step stays 0, and the sun yaw remains 180 on every
        // step.
        if (m_angleSunAfternoon > 0.000001f)
        {
            stepSunRotation = m_angleSunAfternoon / numIterationSunAfternoon;
        }

        Transform sunTransform = transform.GetChild(0);
        Vector3 eulerAngle = new Vector3(0, 180, 0);

        // Example with 10 steps and 30 degrees: the yaw goes 186 to 210 for i 0 to 4, then 204
        // down to 180 for i 5 to 9. Meanwhile fromStep runs 0 to 0.9, so the last pivot stops
        // short of m_to.
        for (int i = 0; i < m_pivotRotations.Length; i++)
        {
            m_pivotRotations[i] = Quaternion.Slerp(m_from.transform.rotation,
                                                   m_to.transform.rotation,
                                                   fromStep);
            if (i < numIterationSunAfternoon)
            {
                eulerAngle.y += stepSunRotation;
            }
            else
            {
                eulerAngle.y -= stepSunRotation;
            }

            if (i == numIterationSunAfternoon)
            {
                // Restarting here gives each half its own parameter run, 0, 0.2 ... 0.8 with 10
                // steps.
                intermediateParameter = 0.0f;
            }

            m_sunRotations[i] = eulerAngle; 

            m_sunLightColorInterpolator.AddInterpolation(i, numIterationSunAfternoon, intermediateParameter);
            m_sunIntensityInterpolator.AddInterpolation(i, numIterationSunAfternoon, intermediateParameter);
            m_skyColorInterpolator.AddInterpolation(i, numIterationSunAfternoon, intermediateParameter);
            m_skyIntensityInterpolator.AddInterpolation(i, numIterationSunAfternoon, intermediateParameter);
            m_ambientColorInterpolator.AddInterpolation(i, numIterationSunAfternoon, intermediateParameter);

            fromStep += step;
            intermediateParameter += intermediateStep;
        }

        transform.rotation = m_pivotRotations[m_currentNumIteration];
        sunTransform.localEulerAngles = m_sunRotations[m_currentNumIteration];

        sunTransform.GetComponent<Light>().color = m_sunLightColorInterpolator.GetValue(m_currentNumIteration);
        sunTransform.GetComponent<Light>().intensity = m_sunIntensityInterpolator.GetValue(m_currentNumIteration);

        RenderSettings.ambientLight = m_ambientColorInterpolator.GetValue(m_currentNumIteration);

    }
}
