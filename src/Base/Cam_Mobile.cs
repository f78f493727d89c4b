/*
 * Sets the attached camera's aspect ratio to 960 by 600, which is 1.6, when the object starts.
 */
using UnityEngine;

[System.Serializable]
public class Cam_Mobile : MonoBehaviour {

	private float SCREEN_WIDTH;		
	private float SCREEN_HEIGHT;
	
	public Cam_Mobile() {
		SCREEN_WIDTH = 960f;		
		SCREEN_HEIGHT = 600f;
	}
	
	public virtual void Start () {
	    gameObject.camera.aspect = SCREEN_WIDTH / SCREEN_HEIGHT ;
	}
}
