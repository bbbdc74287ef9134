using UnityEngine;

/// <summary>
/// A set of sprites, one for each ball.
/// </summary>
[System.Serializable]
public class ImageSet
{
    public Sprite[] Images;
}
