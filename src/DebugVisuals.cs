/*
 * Hides every sprite and mesh renderer under this object at start. DebugController's Debug Visuals
 * button calls SetShowDebug on every instance to show or hide them all together.
 */
using UnityEngine;

public class DebugVisuals : MonoBehaviour {
	// Lifecycle
	private void Start() {
		SetShowDebug(false);
	}
	
	// Public API
	public void SetShowDebug(bool shouldShow) {
		SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer spriteRenderer in spriteRenderers) {
			spriteRenderer.enabled = shouldShow;
		}
		
		MeshRenderer[] meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer meshRenderer in meshRenderers) {
			meshRenderer.enabled = shouldShow;
		}
	}
}
