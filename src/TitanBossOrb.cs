/*
 * Drops a stone onto the spot where it was spawned. Once delayTimer is done, the orbObject child
 * falls from 40 units above at 40 / 0.7, about 57 units per second, and reaches the ground in
 * roughly 0.7 seconds. On landing it is clamped to 0, an impact shockwave carrying attack is
 * spawned with a sound and screen shake, and the whole object destroys itself.
 */
using UnityEngine;
using CustomAudio;

public class TitanBossOrb : MonoBehaviour {
  public GameObject orbObject;
  public GameObject impactPrefab;
  [HideInInspector] public Attack attack;

  public AudioClip impactSound;

  protected Timer delayTimer = new Timer(0.5f);
  protected float orbStartHeight = 40f;
  protected float orbDropDuration = 0.7f;

  /*
   * -------------------------------------
   * Unity Methods
   * -------------------------------------
   */
  
  protected virtual void Start() {
    this.orbObject.transform.localPosition = Vector2.up * this.orbStartHeight;
  }

  protected virtual void Update() {
    if (this.delayTimer.Done) {
      this.orbObject.transform.localPosition +=
        (Vector3) Vector2.down * (this.orbStartHeight / this.orbDropDuration) * Time.deltaTime;
      if (this.orbObject.transform.localPosition.y <= 0) {
        Vector2 adjTransform = this.orbObject.transform.localPosition;
        adjTransform.y = 0;
        this.orbObject.transform.localPosition = adjTransform;
        GameObject obj = Instantiate(this.impactPrefab, this.transform.position, Quaternion.identity);
        Shockwave shockwave = obj.GetComponent<Shockwave>();
        shockwave.attack = this.attack;
        AudioManager.Instance.Play(this.impactSound).Pitch += Random.Range(-0.1f, 0.1f);
        GameCamera.Instance.ShakeScreen(new SmoothTimedScreenShake(0.1f, ScreenShake.QuickDuration));
        Destroy(this.gameObject);
      }
    } else {
      this.delayTimer.Step();
    }
  }
}
