/*
 * Maskable UI graphic that builds an empty mesh, so it draws nothing yet remains a Graphic for
 * raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyMaskRaycast : MaskableGraphic
{
    protected EmptyMaskRaycast()
    {
        useLegacyMeshGeneration = false;
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
}
