/*
 * Pushes a cloud with a constant force each frame, and starts the player's Cloud fade coroutine on
 * this cloud component when the player enters the trigger.
 */
using UnityEngine;

[System.Serializable]
public class CloudAI : MonoBehaviour {

	public Player PlayerFind;
	public Vector2 Force;

	public virtual void Start() {
		PlayerFind = (Player)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player));
	}
	
	public virtual void Update () {
		rigidbody2D.AddForce(Force);
	}
	
	public virtual void OnTriggerEnter2D (Collider2D collision) {
		if (collision.transform.tag == "Player")
			StartCoroutine_Auto(PlayerFind.Cloud());
	}
}
