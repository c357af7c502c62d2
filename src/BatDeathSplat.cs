/*
 * Destroys its own object as soon as its short timer finishes, so the splat only shows briefly.
 */
using UnityEngine;

public class BatDeathSplat : MonoBehaviour {
	protected Timer duration = new Timer(0.05f, 0);
	
	private void Update() {
		duration.Step();
		if (duration.Done) {
			Destroy(gameObject);
		}
	}
}
