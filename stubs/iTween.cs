// Stand-in for iTween, a Unity add-on that no package registry serves: ScaleTo and MoveTo, which
// move a GameObject's scale or position to the target over the given seconds on the frame loop.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Transform transform = target.transform;
        Engine.Run(Tween(transform.localScale, scale, time, value => transform.localScale = value));
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Transform transform = target.transform;
        Engine.Run(Tween(transform.position, position, time, value => transform.position = value));
    }

    static IEnumerator Tween(Vector3 from, Vector3 to, float time, Action<Vector3> set)
    {
        for (float elapsed = 0; elapsed < time;)
        {
            yield return null;
            elapsed += Time.deltaTime;
            set(from + (to - from) * Mathf.Min(elapsed / time, 1));
        }
    }
}
