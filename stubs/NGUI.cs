// Stand-in for the NGUI widgets that the game calls (UISprite, UISlider, UIButtonMessage,
// SpringPosition), not NGUI: nothing is drawn; SpringPosition really moves its object.
using System;
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIButtonMessage : MonoBehaviour
{
    public string functionName;
}

/// <summary>Moves its object's localPosition toward target each frame, faster with strength, and
/// stops there.</summary>
public class SpringPosition : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        var spring = go.GetComponent<SpringPosition>() ?? go.AddComponent<SpringPosition>();
        spring.target = pos;
        spring.strength = strength;
        spring.enabled = true;
        return spring;
    }

    void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, 1 - (float)Math.Exp(-strength * Time.deltaTime));
        if (Vector3.Distance(transform.localPosition, target) < 0.01f)
        {
            transform.localPosition = target;
            enabled = false;
        }
    }
}
