/*
 * Melee enemy that keeps NormalEnemyMinion behaviour unchanged.
 */
using UnityEngine;

public class MeleeTribesman : NormalEnemyMinion
{
	protected override void Start()
	{
		base.Start();
	}
}
