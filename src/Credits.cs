/*
 * Scrolls the credits upward every frame and shows the skip prompt once skipKeyTimer finishes. It
 * moves on to the next scene when select is held or when the ending text reaches y = 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour {
	public GameObject skipKey;
	public Transform endingText;
	
	protected bool finished = false;
	protected float scrollSpeed = 5f;
	
	protected Timer skipKeyTimer = new Timer(3, 0);
	
	private void Update() {
		if (skipKeyTimer.Done) {
			skipKey.SetActive(true);
		} else {
			skipKeyTimer.Step();
		}
		
		if (Input.GetButton("M_Select") && !SceneTransitioner.IsTransitioning()) {
			Finish();
		}
		
		transform.Translate(Vector2.up * scrollSpeed * Time.deltaTime);
		
		if (endingText.position.y >= 0 && !SceneTransitioner.IsTransitioning()) {
			Finish();
		}
	}
	
	/// <summary>
	/// The finished flag makes Finish act only once, because Update can call it on every frame
	/// until the scene actually changes.
	/// </summary>
	protected void Finish() {
		if (SceneTransitioner.IsTransitioning()) {
			return;
		}
		if (finished) {
			return;
		}
		finished = true;
		
		LevelsManager.Instance.NextScene();
	}
}
