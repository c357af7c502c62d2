/// <summary>
/// Two ways a screen shake can run: timed or continuous.
/// </summary>
public enum ScreenShakeType {
	Timed,
	Continuous
}
