/// <summary>
/// Kind of level a map node leads to, shown by the map indicator.
/// </summary>
public enum GameLevelType {
	Area,
	Boss,
	Shop
}
