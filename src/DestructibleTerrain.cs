/*
 * Terrain that any attack destroys outright, whatever its damage or type.
 */
using UnityEngine;

public class DestructibleTerrain : Actor {
	public override void TakeDamage(Attack attack, Transform attacker) {
		Debug.Log("Hit terrain");
		Destroy(gameObject);
	}
}
