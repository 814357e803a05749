using UnityEngine;

/// <summary>
/// A snake skin: Kafa is the head's sprite, Govde the body's.
/// </summary>
[System.Serializable]
public class Skin
{
    public Sprite Kafa;
    public Sprite Govde;
}
