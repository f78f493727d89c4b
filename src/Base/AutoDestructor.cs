/*
 * Waits timeToDestroy seconds after the object starts, then plays the sound if playSound is set,
 * and either destroys the object or moves it to x = -50.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AutoDestructor : MonoBehaviour {

	public float timeToDestroy;
	public bool destroy;
	public bool playSound;
	public AudioClip sound;

	public virtual IEnumerator Start () {
		yield return new WaitForSeconds(timeToDestroy);
		if (playSound) audio.PlayOneShot(sound);
		if (destroy) Object.Destroy(gameObject);
		else transform.position = new Vector3(-50, 0, 0);
	}
}
