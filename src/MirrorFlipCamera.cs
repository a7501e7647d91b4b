/*
 * Mirrors a camera's image left to right when flipHorizontal is set, by scaling its projection
 * along x before culling and inverting face culling while it renders.
 */
using Manager;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MirrorFlipCamera : MonoBehaviour {
	private Camera camera;

	[SerializeField] private bool flipHorizontal;

	void Awake() {
		camera = GetComponent<Camera>();
	}

	private void OnPreCull() {
		// Both matrices are reset each frame before scaling, so the flip is applied once rather
		// than compounding, and changes to flipHorizontal take effect on the next frame.
		camera.ResetWorldToCameraMatrix();
		camera.ResetProjectionMatrix();
		Vector3 newScale = new Vector3(flipHorizontal ? -1 : 1, 1, 1);
		camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(newScale);
	}

	private void OnPreRender() {
		// Mirroring reverses triangle winding, so culling is inverted for this camera's render and
		// restored in OnPostRender, leaving other cameras unaffected.
		GL.invertCulling = flipHorizontal;
	}

	private void OnPostRender() {
		GL.invertCulling = false;
	}
}
