/*
 * A bounded, ordered list of enemies with no duplicates. Add refuses an enemy that is already
 * present or a queue that has reached MaxEnemies, and IsNext treats the first entry as next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyQueue
{
	protected int maxEnemies;
	public List<Enemy> queuedEnemies = new List<Enemy>();

	public int MaxEnemies
	{
		get
		{
			return this.maxEnemies;
		}
	}

	public EnemyQueue(int maxEnemies)
	{
		this.maxEnemies = maxEnemies;
	}

	public virtual bool IsInQueue(Enemy enemyInstance)
	{
		return this.queuedEnemies.Contains(enemyInstance);
	}

	public virtual bool IsFull()
	{
		return this.queuedEnemies.Count >= this.MaxEnemies;
	}

	public virtual bool IsNext(Enemy enemyInstance)
	{
		if (!this.IsInQueue(enemyInstance))
		{
			return false;
		}

		return (this.queuedEnemies[0] == enemyInstance);
	}

	public virtual bool Add(Enemy enemyInstance)
	{
		if (this.IsInQueue(enemyInstance))
		{
			return false;
		}

		if (this.IsFull())
		{
			return false;
		}

		this.queuedEnemies.Add(enemyInstance);

		return true;
	}

	/// <summary>
	/// Removing an absent enemy does nothing. Removal shifts later entries forward, so the second
	/// entry becomes the next one.
	/// </summary>
	public virtual void Remove(Enemy enemyInstance)
	{
		if (!this.IsInQueue(enemyInstance))
		{
			return;
		}

		this.queuedEnemies.Remove(enemyInstance);
	}
}
