using System;
using UnityEngine;

/// <summary>
/// Plays a list of sprites as a looping animation on its object's Image. Belongs to a later issue.
/// </summary>
public class UGUISpriteGif : MonoBehaviour
{
    public void SetSpriteList(Sprite[] sprites)
    {
        throw new NotImplementedException();
    }
}
