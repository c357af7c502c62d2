using UnityEngine;

/// <summary>
/// Behaves exactly like BruteEnemyMinion. Start only forwards to the base.
/// </summary>
public class CaveTroll : BruteEnemyMinion
{
	// Use this for initialization
	protected override void Start() {
		base.Start();
	}
}
