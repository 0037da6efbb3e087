using UnityEngine;
using System.Collections;
using System.IO;

public class FenvoRoManage {
    static Texture2D myScreenShot;
    public static int myAds = 1;
	public static string idLeaderBoard = "YOUR_LEADERBOARD_ID";
	public static void VoteMe(string id)
	{
		Application.OpenURL ("market://details?id="+ id);
	}
    public static IEnumerator ShareGame(string title, string subject, string text) {
        yield return new WaitForEndOfFrame();
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
    public static void ShowAds(bool isbanner, bool isShow, bool isFirst = false) {
        if(myAds == 1) {
            if(isbanner) {
                if(isShow) {
                    AdModController.instance.RequestBanner();
                } else {
                    AdModController.instance.HideBanner();
                }
            } else {
                if(isShow) {
                    AdModController.instance.ShowInterstitial();
                } else {
                    AdModController.instance.RequestInterstitial(isFirst);
                }
            }
        } else {
            if(isShow) {
                AdBuddizController.instance.ShowInterstitial();
            } else {  
                AdBuddizController.instance.RequestInterstitial(isFirst);
            }
        }
    }
    public static IEnumerator TakeScreenShot() {
        yield return new WaitForEndOfFrame();
        if (myScreenShot != null) Object.Destroy(myScreenShot);
        myScreenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        myScreenShot.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        myScreenShot.Apply();
    }
    public static IEnumerator SharePicture(string title, string subject, string text) {
        yield return new WaitForEndOfFrame();
        if (myScreenShot != null) Object.Destroy(myScreenShot);
        myScreenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        myScreenShot.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        myScreenShot.Apply();
        byte[] bytes = myScreenShot.EncodeToPNG();
        File.WriteAllBytes(Application.persistentDataPath + "/ScreenShot.png", bytes);

 #if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaClass fileClass = new AndroidJavaClass("java.io.File");
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", Application.persistentDataPath + "/ScreenShot.png");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
        bool fileExist = fileObject.Call<bool>("exists");
        Debug.Log("File exist : " + fileExist);
        if (fileExist == true)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
        #endif
    }
}
