/*
 * Ranged enemy that keeps RangedEnemyMinion behaviour unchanged.
 */
using UnityEngine;

public class RangedTribesman : RangedEnemyMinion
{
	protected override void Start()
	{
		base.Start();
	}
}
