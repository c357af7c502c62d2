/*
 * Rises at 20 units per second until its world y reaches 20, then spawns a TitanBossOrb at the
 * player's current position carrying its attack and destroys itself; without a player it is
 * destroyed without spawning anything.
 */
using UnityEngine;

public class TitanBossOrbInitiator : MonoBehaviour {
  public GameObject orbPrefab;
  [HideInInspector] public Attack attack;

  protected float targetHeight = 20f;
  protected float moveSpeed = 20f;

  protected virtual void Start() {
  }

  protected virtual void Update() {
    this.transform.Translate(Vector2.up * this.moveSpeed * Time.deltaTime);
    if (this.transform.position.y >= this.targetHeight) {
      if (PlayerActor.Instance != null) {
        GameObject obj = Instantiate(this.orbPrefab, PlayerActor.Instance.Position2D, Quaternion.identity);
        TitanBossOrb orb = obj.GetComponent<TitanBossOrb>();
        orb.attack = this.attack;
      }
      Destroy(this.gameObject);
    }
  }
}
