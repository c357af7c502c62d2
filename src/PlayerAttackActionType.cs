/// <summary>
/// Names the three kinds of player attack: light, heavy and bash.
/// </summary>
public enum PlayerAttackActionType {
	Light,
	Heavy,
	Bash
}
