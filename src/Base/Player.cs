/*
 * Controls the player plane. Each frame it pins x and applies upward force for each active touch
 * and while Jump is held. Hitting a Destroyer or a Bird either spends an extra turn and puts the
 * plane back at its start point, or, with no turns left, starts Die. Die moves the plane away,
 * shows the explosion and leaderboard, and sets Leaderboard.Display. OnGUI draws the score, the
 * turns and a full-screen texture whose alpha Cloud and EndCloud raise and lower.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Player : MonoBehaviour {

	public float Force;
	public GUISkin guiSkin;
	public float MobileForce;
	public Transform AirPlane;
	public float RotSpeed;
	public AudioClip JumpSound;
	public Transform Explosion;
	public Vector3 DeathPos;
	public bool Died;
	public bool Mobile;
	public float RedHitAlpha;
	public Texture2D HitTexture;
	public float ActualHitAlpha;
	public int CurScore;
	public bool StopCloud;
	private Vector3 scale;
	public float originalWidth;
	public float originalHeight;
	public Transform Leaderboard;
	public int Turns;

	public Player() {
		RedHitAlpha = 1;
		originalWidth = 854f;
		originalHeight = 480f;
	}

	public virtual void Update() {
		transform.localRotation = new Quaternion(0, 0, 0, 0);
		if (!Died) {
			Vector3 pos = transform.localPosition;
			pos.x = -5.14446f;
			transform.localPosition = pos;
		}
		if (!Died) {
			// Each touch that is still active adds MobileForce, so two fingers give twice the
			// push.
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
					rigidbody2D.AddForce(transform.up * MobileForce);
			}
			if (Input.GetButton("Jump"))
				rigidbody2D.AddForce(transform.up * Force);
		}
	}
	
	public virtual void OnCollisionEnter2D(Collision2D collision) {
		// Destroyer hits die only at exactly zero turns, while Bird hits die at zero or below. For
		// example, with Turns = 1 a hit resets the plane and leaves 0, and the next hit calls Die.
		if (collision.transform.tag == "Destroyer") 
			if (Turns == 0)
				StartCoroutine_Auto(Die());
			else {
				transform.localPosition = new Vector3(-5.14446f, 0.2153626f, 0);
				transform.localRotation = new Quaternion(0, 0, 0, 0);
				Turns--;
			}
		if (collision.transform.tag == "Bird") 
			if (Turns <= 0) {
				StartCoroutine_Auto(Die());
			} else {
				transform.localPosition = new Vector3(-5.14446f, 0.2153626f, 0);
				transform.localRotation = new Quaternion(0, 0, 0, 0);
				Turns--;
			}
	}
	
	public virtual IEnumerator Die() {
		Died = true;
		DeathPos = transform.position;
		// The plane is moved off-screen rather than destroyed, so this component keeps running and
		// OnGUI keeps drawing the overlay.
		transform.position = new Vector3(-1000, 0, 0);
		Explosion.position = DeathPos;
		Explosion.active = true;
		Leaderboard.active = true;
		yield return new WaitForSeconds(2);
		Leaderboard.active = true;
		// global:: reaches the Leaderboard class, because this class's Leaderboard field hides
		// that name.
		global::Leaderboard.Display = true;
	}
	
	public virtual void OnGUI() {
		if (!Died) {
			GUI.skin = guiSkin;
			GUI.Label(new Rect(10, 5, 500, 500), "Score : " + CurScore.ToString());
			GUI.Label(new Rect(10, 30, 500, 500), "Extra Turns : " + Turns.ToString());
		}
		// The overlay is drawn even after death, so a cloud fade stays visible.
		GUI.color = new Color(1, 1, 1, ActualHitAlpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), HitTexture);
	}
	
	public virtual IEnumerator Cloud() {
		StopCloud = false;
		// Cloud raises alpha by 0.1 every 0.1 seconds until it passes 1, then starts EndCloud,
		// which waits 2 seconds and lowers it again. StopCloud is cleared here, so an EndCloud
		// that is still running exits at its next check.
		while (ActualHitAlpha <= 1) 
			if (!StopCloud) {
				yield return new WaitForSeconds(0.1f);
				ActualHitAlpha += 0.1f;
			}
		StartCoroutine_Auto(EndCloud());
	}
	
	public virtual IEnumerator EndCloud() {
		StopCloud = true;
		yield return new WaitForSeconds(2);
		while (ActualHitAlpha >= 0)
			if (StopCloud) {
				yield return new WaitForSeconds(0.1f);
				ActualHitAlpha -= 0.1f;
			} else
				yield break;
	}
}
