using UnityEngine;
using System.IO;

/// <summary>
/// Slots are numbered from 0, so the save files are save0.json to save4.json.
/// </summary>
public static class SaveDataManager {
	public const int SlotCount = 5; // five save slots
	
	// The save being played, a fresh one until a slot is chosen
	public static SaveData ActiveSave { get; private set; } = new SaveData();
	
	private static int activeSlot = -1; // no slot chosen
	
	private static string SlotPath(int slot) {
		return Path.Combine(Application.persistentDataPath, "save" + slot + ".json");
	}
	
	private static void WriteSlot(int slot, SaveData data) {
		// WriteAllText fails on a missing folder, so the folder is created first. CreateDirectory
		// does nothing when it already exists.
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SlotPath(slot), JsonUtility.ToJson(data, true));
	}
	
	// Every slot's save, null for an empty slot
	public static SaveData[] LoadAllSaveSlots() {
		SaveData[] slots = new SaveData[SlotCount];
		for (int i = 0; i < SlotCount; i++) {
			if (File.Exists(SlotPath(i))) {
				slots[i] = JsonUtility.FromJson<SaveData>(File.ReadAllText(SlotPath(i)));
			}
		}
		return slots;
	}
	
	/// <summary>
	/// Any save already in the slot is overwritten by the fresh one.
	/// </summary>
	public static void CreateSaveSlot(int slot, bool setActive) {
		SaveData data = new SaveData();
		WriteSlot(slot, data);
		
		if (setActive) {
			SetActiveSlot(slot, data);
		}
	}
	
	public static void SetActiveSlot(int slot, SaveData data) {
		activeSlot = slot;
		ActiveSave = data;
	}
	
	public static void DeleteSaveSlot(int slot) {
		// File.Delete gives no error for a missing file, so an empty slot can be deleted too.
		File.Delete(SlotPath(slot));
		
		// the active save is gone, back to a fresh one
		if (slot == activeSlot) {
			activeSlot = -1;
			ActiveSave = new SaveData();
		}
	}
	
	// Writes the active save to its slot
	public static void Save() {
		// With no slot chosen nothing is written, so the fresh default save never lands in a slot
		// on its own.
		if (activeSlot < 0) {
			return;
		}
		
		WriteSlot(activeSlot, ActiveSave);
	}
}
