/*
 * Drives a power-up crate. The crate drifts under a constant force. After the player touches it,
 * the crate applies the effect named by Effect once, plays the pickup sound once, and stays parked
 * at local x = -10.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CrateAI : MonoBehaviour {

	public string Effect;
	public bool Entered;
	public bool Added;
	public bool Played;
	public bool GaveEffect;
	public Vector2 Force;
	public AudioClip Powerup;
	public int EffectTime;
	public Player PlayerFind;

	public virtual void Start () {
		PlayerFind = (Player)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player));
	}
	
	public virtual void Update () {
		rigidbody2D.AddForce(Force);
		if (Entered) {
			Added = true;
			if ((Effect == "HalfSpeed") && (!GaveEffect))
				StartCoroutine_Auto(HalfSpeed());
			if ((Effect == "FreeTurn") && (!GaveEffect))
				FreeTurn();
			if (!Played) {
				Played = true;
				audio.PlayOneShot(Powerup);
			}
		}
		if (Added)
			transform.localPosition = new Vector3(-10, 0, 0);
	}
	
	public virtual IEnumerator HalfSpeed() {
		GaveEffect = true;
		// WaitForSeconds counts scaled time, so a slowdown lasts longer in real time: at 0.3, an
		// EffectTime of 5 takes about 16.7 real seconds.
		Time.timeScale = 0.3f;
		yield return new WaitForSeconds(EffectTime);
		Time.timeScale = 1;
	}
	
	public virtual void FreeTurn() {
		PlayerFind.Turns = PlayerFind.Turns + 1;
		GaveEffect = true;
	}
	
	public virtual void OnTriggerEnter2D(Collider2D other) {
		if (other.transform.tag == "Player")
			Entered = true;
	}
}
