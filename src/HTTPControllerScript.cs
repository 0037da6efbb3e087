/*
 * Sends the player's score to a remote service and reports the outcome through two static events.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

class HTTPControllerScript
{
	public static string urlRequest = "http://games.example/manager/index.php/services";

	public static string deviceID = SystemInfo.deviceUniqueIdentifier;
	public static string gameID = "14";
	public static string modeID = "15";
	
	public static string data = string.Empty;
	public delegate void ReceivedAction ();
	
	public delegate void LoadErrorAction ();
	
	public static event ReceivedAction OnReceived;
	public static event LoadErrorAction OnReceivedError;

    public static IEnumerator SubmitScore(int score) {
        string name = PlayerPrefs.GetString("NameOfMe", "Guest");
        // The saved name, which defaults to Guest, is the only URL-escaped value; the other values
        // are added as they stand.
        WWW www = new WWW(urlRequest + "/userscore?deviceid=" + deviceID + "&gameid=" + gameID + "&score=" + score + "&name=" + WWW.EscapeURL(name, System.Text.Encoding.UTF8) + "&modeid=" + modeID);
        yield return www;
        
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            OnReceivedError();
        }
        else
        {
            // The raw response is kept in the static data field for OnReceived listeners to read.
            // Both events are invoked directly, so a handler should be attached before the request
            // finishes.
            data = www.text;
            OnReceived();
        }
    }
}
