/*
 * A Unity component whose Start and Update hooks are both empty, so attaching it has no effect.
 */
using UnityEngine;

public class ContentActionTask : MonoBehaviour
{
	private void Start() {
	}

	private void Update() {
	}
}
