/*
 * Holds bird and cloud prefabs, along with the AmountBirds and AmountCloud counts that Start loops
 * over.
 */
using UnityEngine;

[System.Serializable]
public class Pool : MonoBehaviour {

	public GameObject Bird;
	public GameObject Cloud;
	public GameObject CloudTwo;
	public int AmountBirds;
	public int AmountCloud;

	public virtual void Start () {
		for (int i = 0; i < AmountBirds; i++) {
		}
		for (int i = 0; i < AmountCloud; i++) {		
		}
	}
}
