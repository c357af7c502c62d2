using UnityEngine;

// Counts up by the frame time until a target duration, give or take a random flux.
public class Timer {
	private float duration;
	private float flux;
	private float target;
	private float elapsed = 0;
	
	public Timer(float duration, float flux = 0) {
		this.duration = duration;
		this.flux = flux;
		target = duration;
	}
	
	public bool Done {
		get { return elapsed >= target; }
	}
	
	public void Step() {
		elapsed += Time.deltaTime;
	}
	
	public void Restart() {
		elapsed = 0;
		target = duration + Random.Range(-flux, flux);
	}
}
