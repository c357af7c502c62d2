using System;

// The extent of an actor's sprite around its position (xMin and yMin below zero).
[Serializable]
public struct VisualBounds {
	public float xMin;
	public float xMax;
	public float yMin;
	public float yMax;
}
