/*
 * Pushes a bird with a constant force every frame, and adds one point to the tagged player's score
 * whenever the player enters the bird's trigger.
 */
using UnityEngine;

[System.Serializable]
public class BirdAI : MonoBehaviour {

	public Vector2 force;
	public Player PlayerFind;

	public virtual void Start() {
		PlayerFind = (Player)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player));
	}
	
	public virtual void Update () {
		rigidbody2D.AddForce(force);
	}
	
	public virtual void OnTriggerEnter2D (Collider2D collision) {
		if (collision.transform.tag == "Player")
			PlayerFind.CurScore = PlayerFind.CurScore + 1;
	}
}
