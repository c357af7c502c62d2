using UnityEngine;

public class Arena : MonoBehaviour {
	public TriggerZone triggerZone;
	public Enemy[] enemies;
	public CameraAreaRestriction restriction;
	public bool endsLevel;
	
	private bool triggered;
	private bool cleared;
	
	private void Start () {
		// The restriction is relative to the arena
		restriction.origin = transform.position;
		
		triggerZone.OnTrigger += TriggerHandler;
	}
	
	private void OnDestroy () {
		triggerZone.OnTrigger -= TriggerHandler;
	}
	
	private void TriggerHandler (TriggerZone zone, Collider2D collision) {
		if (triggered) {
			return;
		}
		triggered = true;
		
		// Wake the enemies and hold the camera in the arena
		foreach (Enemy enemy in enemies) {
			enemy.gameObject.SetActive(true);
		}
		GameCamera.Instance.ApplyRangeRestriction(restriction);
	}
	
	private void Update () {
		if (!triggered || cleared) {
			return;
		}
		
		// Minions leave a corpse without their Enemy, golems and bosses stay dead
		foreach (Enemy enemy in enemies) {
			if (enemy != null && !enemy.IsDead) {
				return;
			}
		}
		cleared = true;
		
		GameCamera.Instance.ReleaseRangeRestriction();
		
		if (endsLevel) {
			LevelsManager.Instance.NextScene();
		}
	}
}
