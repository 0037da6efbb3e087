/*
 * Shows the online leaderboard while enabled. OnEnable subscribes to the HTTP and button events,
 * blanks the display and submits the stored best score. The reply handler then fills the player's
 * own line and up to ten ranked rows. OnDisable removes the same three subscriptions. Renaming
 * stores the name in PlayerPrefs and submits again, so the new reply passes through the same
 * handler.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardController : MonoBehaviour {

    public GameObject _changeName;
    public GameObject _btnEdit;
    public TextMesh _myScore;
    public TextMesh _myRank;
    public TextMesh _myName;
    public TextMesh _loadingText;
    public InputField _myInput;
    Object _itemLeadBoardPrefabs;
    GameObject _tempItem;

    int _myBest;

    /// <summary>
    /// Rows for ranks 1–10, created on first use and reused each time the board opens.
    /// </summary>
    ItemRank[] _myItems = new ItemRank[10];
	// Use this for initialization
    void OnEnable()
    {
        _myBest = PlayerPrefs.GetInt("BEST_SCORE", 0);
        HTTPControllerScript.OnReceived += HTTPControllerScript_OnReceived;
        HTTPControllerScript.OnReceivedError += HTTPControllerScript_OnReceivedError;
        ButtonScript.OnClickedButton += ButtonClicked;

        _loadingText.text = "Loading...";
        _btnEdit.SetActive(false);

        // The row prefab is loaded once and kept for later openings.
        if (_itemLeadBoardPrefabs == null)
        {
            _itemLeadBoardPrefabs = Resources.Load("Prefabs/ItemRank");
        }

        _myScore.text = string.Empty;
        _myRank.text = string.Empty;
        _myName.text = string.Empty;

        for (int i =0; i < _myItems.Length; ++i)
        {
            if (_myItems[i] != null)
            {
                _myItems[i].ResetData();
            }
        }

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventJoinGroup, FirebaseAnalytics.ParameterGroupId, "Show Leaderboard");

        _changeName.SetActive(false);

        StartCoroutine(HTTPControllerScript.SubmitScore(_myBest));
    }

    void HTTPControllerScript_OnReceivedError()
    {
        _loadingText.text = "Error ! Please try again.";
    }

    void OnDisable()
    {
        HTTPControllerScript.OnReceived -= HTTPControllerScript_OnReceived;
        HTTPControllerScript.OnReceivedError -= HTTPControllerScript_OnReceivedError;
        ButtonScript.OnClickedButton -= ButtonClicked;
    }

    /// <summary>
    /// Id 10 closes the board, 11 opens the rename box filled with the stored name, and 12 applies
    /// the name and closes the box.
    /// </summary>
    void ButtonClicked()
    {
        if (ButtonScript.idButton == 10)
        {
            this.gameObject.SetActive(false);
        }
        else if (ButtonScript.idButton == 11)
        {
            _changeName.SetActive(true);
            _myInput.text = PlayerPrefs.GetString("NameOfMe", "Guest");
        }
        else if (ButtonScript.idButton == 12)
        {
            CompleteChangeName();
            _changeName.SetActive(false);
        }
    }

    /// <summary>
    /// Strips the first character and the one before the last from the reply, then parses it as
    /// JSON with a data array. Each entry has stt (rank from 1), name, score and an optional me
    /// flag.
    /// </summary>
    void HTTPControllerScript_OnReceived()
    {
        _loadingText.text = string.Empty;
        _btnEdit.SetActive(true);
        string myString = HTTPControllerScript.data;
        myString = myString.Remove(0, 1);
        myString = myString.Remove(myString.Length - 2, 1);
        var obj = SimpleJSON.JSONNode.Parse(myString);
        SimpleJSON.JSONArray stats = obj["data"].AsArray;

        foreach (SimpleJSON.JSONNode item in stats.Childs)
        {
            int _stt = item["stt"].AsInt;
            // The player's own entry; a server score above the stored best replaces it, and
            // int.Parse throws if the score is not an integer.
            if (item["me"].AsBool)
            {
                _myRank.text = item["stt"].Value;
                _myScore.text = item["score"].Value;
                _myName.text = item["name"].Value;

                int _real = int.Parse(item["score"].Value);
                if (_real > _myBest)
                {
                    PlayerPrefs.SetInt("BEST_SCORE", _real);
                }
            }

            // Only ranks up to ten get a row, in slot stt - 1: rank 3 uses slot 2, placed third
            // and labelled 3rd.
            if (_stt <= _myItems.Length)
            {
                if (_myItems[_stt - 1] == null)
                {
                    _tempItem = (GameObject)Instantiate(_itemLeadBoardPrefabs);
                    _tempItem.transform.SetParent(this.transform);
                    _myItems[_stt - 1] = _tempItem.GetComponent<ItemRank>();
                    _myItems[_stt - 1].SetMyData(_stt - 1);
                }
                _myItems[_stt - 1].SetData(item["name"].Value, item["score"].Value);
            }

        }
    }

    /// <summary>
    /// A blank or whitespace-only name is stored as guest.
    /// </summary>
    public void CompleteChangeName()
    {
        string tempMyName = _myInput.text.Trim();
        if (tempMyName.Equals(string.Empty))
        {
            tempMyName = "guest";
        }

        PlayerPrefs.SetString("NameOfMe", tempMyName);
        StartCoroutine(HTTPControllerScript.SubmitScore(_myBest));
    }
}
