/*
 * Each menu text item uses its Button string to choose what it does. Hovering turns the text
 * yellow and plays a sound. A click plays a sound, waits 0.2 seconds, and then loads a scene,
 * quits, switches menu panels, starts name entry or submits the score. The UserName item collects
 * typed characters into PlayerName and copies them to the submit item's UserName, which SendScore
 * sends with the player's score. ShowScores items fetch leaderboard text into ScoreText.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Menu_Text : MonoBehaviour {

	public string Button;
	public string UserName;
	public Transform MainGUI;
	public Transform LeaderBoards;
	public Transform LeaderBoardsIGM;
	public Transform Scores;
	public GUIText ScoreText;
	public GUIText SendText;
	public string MainMenuLVL;
	public string PlayLVL;
	public string PlayerName;
	public bool CheckTyping;
	public Menu_Text SendScoreOBJ;
	public Menu_Text UserNameOBJ;
	public string RequestString;
	public string SendString;
	public string PrivateCode;
	public string PublicCode;
	public string DreamloWebServiceURL;
	public Player PlayerFind;
	public AudioClip MouseOverSound;
	public AudioClip MouseClick;

	public Menu_Text() {
		PlayerName = "Name";
		RequestString = string.Empty;
		SendString = string.Empty;
		PrivateCode = string.Empty;
		PublicCode = string.Empty;
		DreamloWebServiceURL = "http://www.dreamlo.com/lb/";
	}
	
	public virtual void Start() {
		if (Button == "ShowScores")
			StartCoroutine_Auto(RequestScores());
		PlayerFind = (Player)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player));
	}
	
	public virtual void OnMouseEnter() {
		guiText.material.color = Color.yellow;
		audio.PlayOneShot(MouseOverSound);	
	}
	
	public virtual void OnMouseExit() {
		guiText.material.color = Color.white;
	}
	
	public virtual IEnumerator OnMouseDown() {
		// Every click first ends name entry on the linked UserNameOBJ, so clicking any other item
		// stops typing; the UserName branch below turns it back on.
		UserNameOBJ.CheckTyping = false;
		guiText.material.color = Color.white;
		audio.PlayOneShot(MouseClick);
		// The click sound starts before this wait, so it plays for 0.2 seconds before any scene
		// load or quit.
		yield return new WaitForSeconds(0.2f);
		if (Button == string.Empty) {
		}
		if (Button == "Play")
			Application.LoadLevel(PlayLVL);
		if (Button == "Quit")
			Application.Quit();
		if (Button == "Back") {
			// Each panel branch sets which of the main, leaderboard, in-game leaderboard and score
			// panels are active.
			LeaderBoards.active = false;
			LeaderBoardsIGM.active = false;
			MainGUI.active = true;
		}
		if (Button == "Leaderboards") {
			LeaderBoards.active = true;
			LeaderBoardsIGM.active = false;
			MainGUI.active = false;
		}
		if (Button == "Menu")
			Application.LoadLevel(MainMenuLVL);
		if (Button == "Restart")
			Application.LoadLevel(Application.loadedLevel);
		if (Button == "UserName") {
			CheckTyping = true;
			MobileKeyboard();
		}
		if (Button == "Scores") {
			LeaderBoards.active = false;
			LeaderBoardsIGM.active = false;
			MainGUI.active = false;
			Scores.active = true;
			CheckTyping = false;
		}
		if (Button == "Back_LB") {
			LeaderBoards.active = true;
			LeaderBoardsIGM.active = false;
			MainGUI.active = false;
			Scores.active = false;
		}
		if (Button == "Back_LBIGM") {
			LeaderBoards.active = false;
			LeaderBoardsIGM.active = true;
			MainGUI.active = false;
			Scores.active = false;
			CheckTyping = false;
		}	
		if (Button == "SubmitScore") {		
			CheckTyping = false;
			StartCoroutine_Auto(SendScore());	
		}
	}
	
	
	
	public virtual IEnumerator SendScore() {
		if (PlayerName == null)
			PlayerName = "No Name";	
		// The name sent is this item's UserName, which the name-entry item fills in; a null name
		// becomes empty before escaping.
		WWW send = new WWW(DreamloWebServiceURL + PrivateCode + "/add/" + System.Uri.EscapeDataString(UserName ?? string.Empty) + "/" + PlayerFind.CurScore.ToString());	
		yield return send;
		SendString = "Sent";	
		// Once the send finishes, Button reads Sent, which matches no click branch, so this item
		// no longer submits.
		Button = "Sent";	
		SendText.pixelOffset = new Vector2(-60, 10);	
		SendText.text = SendString;	
	}
	
	public virtual IEnumerator RequestScores() {
		RequestString = string.Empty;	
		WWW request = new WWW (DreamloWebServiceURL + PublicCode + "/pipe/8");	
		yield return request;	
		RequestString = request.text;	
		// The raw response text is written straight to ScoreText without parsing.
		ScoreText.text = RequestString;	
	}
	public virtual void MobileKeyboard() {
	
	}

	public virtual void Update () {
		// Each frame, the name-entry item pushes its current name to the submit item.
		if (Button == "UserName")
			SendScoreOBJ.UserName = PlayerName;
		if (Button == "ShowScores")
			StartCoroutine_Auto(RequestScores());
		if (CheckTyping) {
			guiText.text = PlayerName;
			// GetKey checks every frame, so Return ends typing on the first frame it is held.
			if (Input.GetKey(KeyCode.Return))
				CheckTyping = false;
			// Input is appended only while the name has 14 or fewer characters, so with one
			// character per frame the name stops growing at 15.
			if ((!string.IsNullOrEmpty(Input.inputString)) && (PlayerName.Length <= 14)) {
				PlayerName = PlayerName + Input.inputString;
				SendScoreOBJ.UserName = PlayerName;
			}
			// Holding Backspace removes one character on every frame it is held, and the length
			// check stops it at an empty name.
			if (Input.GetKey(KeyCode.Backspace) && (PlayerName.Length >= 1))
				PlayerName = PlayerName.Substring(0, PlayerName.Length - 1);
		}
	}
}
