/*
 * Draws a runtime debug toolbar, toggled with the backquote key, on the right edge of the screen.
 * Its buttons show debug renderers, refill the player's health, rage and rune power, unlock levels
 * and abilities, and flip god mode and insta-gib. It can also add skill points to the active save.
 * OnGUI builds the layout from nested Section groups, so every rect inside a callback is measured
 * from that group's origin.
 */
using UnityEngine;
using System;

public class DebugController : MonoBehaviour {
	// Private fields
	private PlayerActor playerInternal;
	
	// Public fields
	public bool showOnStartup = false;
	
	// Private fields
	private bool showDebugGUI = false;
	private bool showDebugVisuals = false;
	private int skillPointGiveCount = 0;
	
	// Properties
	private PlayerActor Player {
		// The player is looked up lazily and cached, because it may not exist yet when this
		// component starts.
		get {
			if (playerInternal == null) {
				playerInternal = PlayerActor.Instance;
			}
			
			return playerInternal;
		}
	}
	
	// Unity calls this at initialization
	private void Start() {
		showDebugGUI = showOnStartup;
	}
	
	private void Update() {
		if (Input.GetKeyDown(KeyCode.BackQuote)) {
			showDebugGUI = !showDebugGUI;

			// In the editor the cursor is always shown; in a build it is visible only while the
			// toolbar is open.
			if (Application.isEditor) {
				GameController.ShowCursor = true;
			} else {
				GameController.ShowCursor = showDebugGUI;
			}

			Debug.Log("Debug toolbar turned "+(showDebugGUI ? "on" : "off"));
		}
	}
	
	private void OnGUI() {
		if (!showDebugGUI) {
			return;
		}
		
		// The panel is 300 wide, with a 10 pixel margin from the right and top edges.
		Rect mainSection = new Rect(Screen.width-300-10, 10, 300, 550);
		Section(mainSection, delegate(Rect section) {
			// Debug toolbar background box
			GUI.Box(new Rect(0, 0, section.width, section.height), "Debug Toolbar");
			
			Section(new Rect(0, 40-10, section.width, 40), delegate(Rect innerSection) {
				// Debug Visuals toggle button
				if (GUI.Button(new Rect(10, 0, section.width-20, 40), "Debug Visuals: "+(showDebugVisuals ? "On" : "Off"))) {
					showDebugVisuals = !showDebugVisuals;
					Debug.Log("Debug Visuals turned "+(showDebugVisuals ? "on" : "off"));
					
					// The new state is pushed to every DebugVisuals object present at the time of
					// the click. Objects created later start hidden.
					DebugVisuals[] debugVisuals = FindObjectsOfType<DebugVisuals>();
					foreach (DebugVisuals debugVisual in debugVisuals) {
						debugVisual.SetShowDebug(showDebugVisuals);
					}
				}
			});
			
			Section(new Rect(0, 100, section.width, 340), delegate(Rect innerSection) {
				// Heal player button
				if (GUI.Button(new Rect(10, 0, section.width-20, 40), "Heal Player") && Player != null) {
					Player.HealFull();
					Debug.Log("Player healed");
				}
				// Give rage button
				if (GUI.Button(new Rect(10, 0*40+10*1+40, section.width-20, 40), "Give Rage") && Player != null) {
					Player.RageFull();
					Debug.Log("Rage given");
				}
				// Give rune power button
				if (GUI.Button(new Rect(10, 1*40+10*2+40, section.width-20, 40), "Give RunePower") && Player != null) {
					Player.RunePowerFull();
					Debug.Log("RunePower given");
				}
				
				// Unlock all levels button
				if (GUI.Button(new Rect(10, 2*40+10*3+40, section.width-20, 40), "Unlock all levels")) {
					SaveDataManager.ActiveSave.unlockedAllLevels = true;
					Debug.Log("Levels unlocked");
				}
				// Unlock all abilities button
				if (GUI.Button(new Rect(10, 3*40+10*4+40, section.width-20, 40), "Unlock all abilities") && Player != null) {
					Player.BashUnlocked = true;
					Player.RageModeUnlocked = true;
					Debug.Log("Abilities unlocked");
				}
				
				// Toggle godmode button
				string godModeLabel = "God Mode";
				if (Player != null) {
					godModeLabel += ": "+(Player.GodMode ? "on" : "off");
				}
				if (GUI.Button(new Rect(10, 4*40+10*5+40, section.width-20, 40), godModeLabel) && Player != null) {
					Player.GodMode = !Player.GodMode;
					Debug.Log("God mode turned "+(Player.GodMode ? "on" : "off"));
				}
				// Toggle instagib button
				string instaGibLabel = "InstaGib";
				if (Player != null) {
					instaGibLabel += ": "+(Player.InstaGib ? "on" : "off");
				}
				if (GUI.Button(new Rect(10, 5*40+10*6+40, section.width-20, 40), instaGibLabel) && Player != null) {
					Player.InstaGib = !Player.InstaGib;
					Debug.Log("InstaGib turned "+(Player.InstaGib ? "on" : "off"));
				}
			});
			
			Section(new Rect(0, 440, section.width, 100), delegate(Rect innerSection) {
				GUI.Label(new Rect(10, 30, innerSection.width-20, 20), "Give {"+skillPointGiveCount+"} Skill Points:");
				// The slider runs from 1 to 10, and the cast truncates, so 3.7 becomes 3. The
				// label shows 0 until the slider first changes the value.
				skillPointGiveCount = (int)GUI.HorizontalSlider(new Rect(10, 55, innerSection.width/2-20, 20), skillPointGiveCount, 1, 10);
				
				if (GUI.Button(new Rect(innerSection.width/2+10, 30, innerSection.width/2-20, 40), "Give")) {
					// The points are added to the active save and written to disk at once, so they
					// survive a restart.
					SaveDataManager.ActiveSave.freeSkillPoints += skillPointGiveCount;
					SaveDataManager.Save();
					Debug.Log(skillPointGiveCount+" skill points given to player");
				}
			});
		});
	}
	
	// HELPER METHODS
	
	private Rect Section(Rect section, Action<Rect> callback) {
		GUI.BeginGroup(section);
		callback(section);
		GUI.EndGroup();
		
		return section;
	}
}
