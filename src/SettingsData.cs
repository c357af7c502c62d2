/*
 * A serializable holder for four level settings, master through cinematic, with their default
 * values.
 */
using UnityEngine;
using System;

[Serializable()]
public class SettingsData {
	public float masterLevel = 1;
	public float musicLevel = 0.5f;
	public float effectsLevel = 0.8f;
	public float cinematicLevel = 1;
}
