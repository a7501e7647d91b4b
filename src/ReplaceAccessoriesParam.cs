using UnityEngine;

/// <summary>
/// Accessories replace class
/// </summary>
public class ReplaceAccessoriesParam
{
    /// <summary>
    /// The name of the joint.
    /// </summary>
    public string jointName = string.Empty;

    /// <summary>
    /// Destination asset name.
    /// </summary>
    /// <remarks>This name should be the prefab name!</remarks>
    public string dest = string.Empty;

    /// <summary>
    /// Source asset name.
    /// </summary>
    /// <remarks>Just name, not a full path.</remarks>
    public string src = string.Empty;

    /// <summary>
    /// The local rotation.
    /// </summary>
    public Vector3 localRotation;

    /// <summary>
    /// Left out, localRotation defaults to the zero vector.
    /// </summary>
    public ReplaceAccessoriesParam(string jointName, string dest, string src, Vector3 localRotation = default(Vector3))
    {
        this.jointName = jointName;
        this.dest = dest;
        this.src = src;
        this.localRotation = localRotation;
    }
}
