/*
 * Shows the panel that appears after death: a name field with Send, Scores, Menu and Restart
 * buttons, or, while Requesting is set, the fetched score text with a Back button. Start clears
 * the static Display flag and Player.Die sets it again, so nothing is drawn before the player
 * dies. Send and Request are coroutines that call the leaderboard web service and leave their
 * results in Msg and RequestString, which OnGUI reads on later frames.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Leaderboard : MonoBehaviour {

	public string UserName;
	public GUISkin guiSkin;
	/// <summary>
	/// Display is static so that Player can set it without a reference, and NonSerialized keeps it
	/// out of saved data.
	/// </summary>
	[System.NonSerialized]
	public static bool Display = true;
	public string PrivateCode;
	public string PublicCode;
	public string DreamloWebServiceURL;
	public string RequestString;
	public string Msg;
	public bool Requesting;
	public Player PlayerFind;

	public Leaderboard() {
		UserName = "Name";
		PrivateCode = string.Empty;
		PublicCode = string.Empty;
		DreamloWebServiceURL = "http://www.dreamlo.com/lb/";
		Msg = "Send Score";
	}

	
	public virtual void Start() {
		Msg = "Send Score";
		PlayerFind = (Player)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player));
		Display = false;
	}
	
	public virtual void OnGUI() {
		if (Display)
			if (!Requesting) {
				GUI.skin = guiSkin;
				UserName = GUI.TextField(new Rect(Screen.width / 2 - 240, Screen.height / 2 - 300, 100, 20), UserName, 25);
				// Once a send has finished, Msg reads Sent and the button is drawn disabled.
				// GUI.enabled is set back to true afterwards so the buttons below stay active.
				if (Msg == "Sent")
					GUI.enabled = false;
				else
					GUI.enabled = true;
				if (GUI.Button(new Rect(Screen.width / 2 - 240, Screen.height / 2 - 270, 100, 20), Msg))
					StartCoroutine_Auto(Send());
				GUI.enabled = true;
				if (GUI.Button(new Rect(Screen.width / 2 - 240, Screen.height / 2 - 245, 100, 20), "Scores")) {
					StartCoroutine_Auto(Request());
					// Requesting switches OnGUI to the results view right away, and the box
					// appears once RequestString is filled in.
					Requesting = true;
				}
				if (GUI.Button(new Rect(Screen.width / 2 - 240, Screen.height / 2 - 20, 100, 20), "Menu"))
					Application.LoadLevel("Main");
				if (GUI.Button(new Rect(Screen.width / 2 - 240, Screen.height / 2 - 55, 100, 20), "Restart"))
					Application.LoadLevel("Level");
			}
			else {
				GUI.skin = guiSkin;
				if (RequestString != null) {
					GUI.Box(new Rect(Screen.width / 2 - 380, Screen.height / 2 - 330, 350, 200), RequestString);
					GUILayout.BeginVertical();
					GUILayout.EndVertical();
				}
				if (GUI.Button(new Rect(Screen.width / 2 - 240, Screen.height / 2 - 95, 100, 20), "Back"))
					Requesting = false;
			}
	}
	
	public virtual IEnumerator Send() {
		if (UserName == null)
			UserName = "No Name";
		// The name is URL-escaped so that spaces or slashes cannot break the add/name/score path.
		WWW www = new WWW(DreamloWebServiceURL + PrivateCode + "/add/" + System.Uri.EscapeDataString(UserName) + "/" + PlayerFind.CurScore.ToString());
		yield return www;
		Debug.Log("Sent " + DreamloWebServiceURL + "/add/" + UserName + "/" + PlayerFind.CurScore.ToString());
		Msg = "Sent";
	}
	
	public virtual IEnumerator Request() {
		WWW request = new WWW(DreamloWebServiceURL + PublicCode + "/pipe/14");
		yield return request;
		// The raw response text is shown without parsing in the results box.
		RequestString = request.text;
	}
}
