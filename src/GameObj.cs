using UnityEngine;

/// <summary>
/// A map object without a MonoBehaviour of its own: body parts, boosters and dead remains. Setting
/// Position moves the Transform where there is one; body parts have none.
/// </summary>
public class GameObj
{
    Vector3 position;

    public Vector3 Position
    {
        get { return position; }
        set
        {
            position = value;
            if (Transform != null)
                Transform.position = value;
        }
    }

    public float Scale;

    public Transform Transform;

    public SpriteRenderer Sprite;

    public bool isLive;
}
