/*
 * Game-over panel that shows the current score and the best score stored in PlayerPrefs, then
 * turns button ids 6, 7 and 9 into replay, vote and share actions.
 */
using UnityEngine;

public class GameOverScript : MonoBehaviour {

	public TextMesh _txtScore;
	public TextMesh _txtBest;

	void OnEnable () {
		ButtonScript.OnClickedButton += ButtonClicked;

		_txtScore.text = GamePlayController._instance._myScore.ToString ();
		_txtBest.text = PlayerPrefs.GetInt ("BEST_SCORE",0).ToString ();
	}

	void OnDisable () {
		// Unsubscribing keeps a hidden panel from reacting to clicks on other screens.
		ButtonScript.OnClickedButton -= ButtonClicked;
	}
	
	void ButtonClicked()
	{
		// Ids other than 6, 7 and 9 are ignored.
		switch (ButtonScript.idButton)
		{
		case 6:
			//Play again
			GamePlayController._instance.ResetGame ();
			break;
		case 7:
			//Like Page
			FenvoRoManage.VoteMe(Application.bundleIdentifier);
			break;
		case 9:
			//Share Game
			StartCoroutine(FenvoRoManage.ShareGame(Application.productName, "Puzzle", "https://play.google.com/store/apps/details?id="+Application.bundleIdentifier));
			break;

		}
	}

}
