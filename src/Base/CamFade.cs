/*
 * Waits five seconds, fades a full-screen texture in, and then loads the Main scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CamFade : MonoBehaviour {

	public float RedHitAlpha;
	public Texture2D HitTexture;
	public float ActualHitAlpha;
	public bool Set;

	public CamFade() {
		RedHitAlpha = 1;
	}


	public virtual void Start() {
		StartCoroutine_Auto(SetTrue());
	}
	  public virtual void Update () {

	}
	
	public virtual IEnumerator SetTrue() {
		yield return new WaitForSeconds(5);
		// Alpha rises by 0.1 every 0.1 seconds until it passes 1, so a fade that starts from 0
		// takes about one second.
		while (ActualHitAlpha <= 1) {
			yield return new WaitForSeconds(0.1f);
			ActualHitAlpha += 0.1f;
		}
		yield return new WaitForSeconds(0.1f);
		Set = true;
		Application.LoadLevel("Main");
	}
	public virtual void OnGUI() {
		// OnGUI runs on every GUI event, so the texture tint follows ActualHitAlpha while SetTrue
		// raises it.
		GUI.color = new Color(1, 1, 1, ActualHitAlpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), HitTexture);
	}
}
