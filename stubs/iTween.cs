// Stand-in for the iTween library, not iTween: only AudioTo (a volume tween) and Stop. A tween is a
// component on its object, as in iTween; a new one on the same object replaces the old.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    AudioSource m_source;
    float m_from;
    float m_to;
    float m_time;
    float m_elapsed;
    GameObject m_completeTarget;
    string m_complete;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>Over "time" seconds moves the volume of "audiosource" to "volume", then sends
    /// "oncomplete" to "oncompletetarget".</summary>
    public static void AudioTo(GameObject target, Hashtable args)
    {
        Stop(target);
        var tween = target.AddComponent<iTween>();
        tween.m_source = args["audiosource"] as AudioSource ?? target.GetComponent<AudioSource>();
        tween.m_from = tween.m_source.volume;
        tween.m_to = Convert.ToSingle(args["volume"]);
        tween.m_time = Convert.ToSingle(args["time"]);
        tween.m_completeTarget = args["oncompletetarget"] as GameObject ?? target;
        tween.m_complete = args["oncomplete"] as string;
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>()) DestroyImmediate(tween);
    }

    void Update()
    {
        m_elapsed += Time.deltaTime;
        m_source.volume = Mathf.Lerp(m_from, m_to, m_elapsed / m_time);
        if (m_elapsed >= m_time)
        {
            DestroyImmediate(this);
            if (m_complete != null) m_completeTarget.SendMessage(m_complete);
        }
    }
}
