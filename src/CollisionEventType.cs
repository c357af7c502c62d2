/// <summary>
/// Phase of a collision contact, passed along with hitbox events.
/// </summary>
public enum CollisionEventType {
	Enter,
	Exit,
	Stay
}
