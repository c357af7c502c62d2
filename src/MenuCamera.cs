using UnityEngine;

// Camera script that allows for free movement anywhere on the stage. Used for menu scenes.
public class MenuCamera : MonoBehaviour
{
	// Position getter and setter. Fancy word for what this does is allows
	//  the use of a variable rather than the entire transform.position.x/y/z 
	public Vector2 Position {
		get {
			return transform.position;
		}

		// z is kept so the camera stays at its depth. The getter drops z.
		set {
			transform.position = new Vector3 (value.x, value.y, transform.position.z);
		}
	}
}
