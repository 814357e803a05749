using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The trail of the head, newest point first. Body parts are laid along it one spacing apart, and
/// the points behind the last part are dropped.
/// </summary>
public class HeadPath
{
    List<Vector3> points = new List<Vector3>();

    public void AddPartToHead(Vector3 position)
    {
        points.Insert(0, position);
    }

    /// <summary>
    /// Part 0 is the head and stays where it is; part i goes i * spacing along the trail. Parts past
    /// the trail's end wait at its end, so a new snake's body unfolds from where it started.
    /// </summary>
    public void PlaceBodyParts(List<BodyPart> parts, float spacing)
    {
        int k = 0;
        float walked = 0;
        for (int i = 1; i < parts.Count; i++)
        {
            float target = i * spacing;
            while (k + 1 < points.Count)
            {
                float length = (points[k + 1] - points[k]).magnitude;
                if (walked + length >= target)
                    break;
                walked += length;
                k++;
            }
            if (k + 1 < points.Count)
            {
                Vector3 segment = points[k + 1] - points[k];
                parts[i].Position = points[k] + segment * ((target - walked) / segment.magnitude);
            }
            else
            {
                parts[i].Position = points[k];
            }
        }
        if (k + 2 < points.Count)
            points.RemoveRange(k + 2, points.Count - k - 2);
    }
}
