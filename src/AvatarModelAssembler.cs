using System;
using UnityEngine;

/// <summary>
/// Builds a 3D avatar on its object from a skeleton (rig), suits and accessories hung on joints.
/// Belongs to a later issue.
/// </summary>
public class AvatarModelAssembler : MonoBehaviour
{
    public void initSkeleton(string rigName)
    {
        throw new NotImplementedException();
    }

    public void replaceSuit(string[] suitNames)
    {
        throw new NotImplementedException();
    }

    public void replaceAccessories(string jointName, string oldAccessoriesName, string newAccessoriesName, Vector3 offset)
    {
        throw new NotImplementedException();
    }
}
