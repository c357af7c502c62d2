/*
 * A serializable record of player progress: level and experience, skill points and stat levels,
 * and which levels were last played, completed or unlocked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable()]
public class SaveData {
	// Player
	public int level = 1;
	public int experience;
	
	// Stats
	public int freeSkillPoints;
	public int healthLevel;
	public int damageLevel;
	public int speedLevel;
	
	// Levels
	public int lastLevelIndex;
	public List<int> completedLevels = new List<int>();
	public bool unlockedAllLevels;
}
