/*
 * Startup screen that sets the screen resolution and camera size, fetches an ad setting from a
 * server and shows a 10-second countdown before revealing gamePlay. The coroutine stores the
 * setting in FenvoRoManage.myAds and raises isReadComplete. LateUpdate then calls LoadFirstAds
 * once and closes the screen when the countdown reaches zero or isCompleteView is set.
 */
using System;
using UnityEngine;
using System.Collections;

public class FirstAdsScript : MonoBehaviour {

	//Màn hình
	public GameObject adsTaldarix;
	public GameObject gamePlay;
	//Ảnh quảng cáo (tự tạo)
	public GameObject myAds;

	//Tắt ads
	public GameObject controlelr;

	//Biến đếm
	public TextMesh mynumber;
	
	//Biến đếm
	int number;
	int oldnumber;

	//Đọc file ở server về xem ads
	bool isReadComplete = false;

	//Tắt ads
	public static bool isCompleteView = false;

	//Làm camera
	public Camera _mainCamera;

	float timeCount;
	void Awake(){
		Screen.SetResolution (480, 800, true, 30);
		// 480/800 is 0.6, so narrower screens such as 1080×1920 (0.5625) get a larger orthographic
		// size to fit the board horizontally.
		if ((Screen.width * 1.0f / Screen.height) < 0.59f){
			Debug.Log ("Sửa sửa");
			_mainCamera.orthographicSize = 4.3f;
		}
		else {
			_mainCamera.orthographicSize = 4.0f;
		}
	}

	void Start () {
		//đếm ngược
		number = 10;
		oldnumber = 10;
		mynumber.text = number.ToString ();
		
		//Tắt ads
		isCompleteView = false;
		
		//Đọc file
		isReadComplete = false;

		//lấy Ads ID
		StartCoroutine (getIdAds());
	}
	void LateUpdate () {
		//Xài cheat thì sẽ tắt ads
		if (Input.GetKeyDown (KeyCode.X)){
			isCompleteView = true;
		}

		//Tải Banner hoàn tất
		if (isReadComplete){
			// The flag is reset at once, so LoadFirstAds runs only once per result.
			LoadFirstAds ();
			isReadComplete =false;
		}

		//Tắt ads bằng cheat hoặc là do time ko còn nửa =))
		if (isCompleteView){
			closeAds ();
		}

		//Chưa coi hết đoạn video
		if (!myAds.activeSelf){
			timeCount += Time.deltaTime;
			// The cast truncates, so the text drops to 9 after the first second and reaches 0
			// after ten seconds.
			number = (int)(10 - timeCount);

			//khoog dc gán giống nhau :( làm hơi nặng game
			if (oldnumber!=number){
				mynumber.text = number.ToString ();
				oldnumber=number;
				//Coi hết rồi nên close ads
				if (number<=0){
					closeAds ();
				}
			}
		}
	}

	IEnumerator getIdAds ()
	{
		WWW getdataWWW = new WWW ("http://ads-manager.example/manager/index.php/services/getads?comid=" + Application.bundleIdentifier);
		yield return getdataWWW;
		// On a request error, the last saved setting is used, or 1 if none was ever saved.
		if (!(string.IsNullOrEmpty(getdataWWW.error))) {
			Debug.LogError(getdataWWW.error);
			//Đặt ko dc thì lấy cái lần trước đã lưu
			FenvoRoManage.myAds = PlayerPrefs.GetInt ("ID_ADS", 1);
			isReadComplete = true;
		}
		else {

			try{
				// Takes the single character just before the last double quote as the number. With
				// no quote, lastElem is -1, Substring throws, and the catch falls back to the
				// saved value.
				int lastElem = getdataWWW.text.LastIndexOf ('"');
				FenvoRoManage.myAds =Convert.ToInt32 (getdataWWW.text.Substring(lastElem-1,1));
				PlayerPrefs.SetInt ("ID_ADS", FenvoRoManage.myAds);
			}
			catch (Exception e) {
				Debug.LogError ("Lỗi :" + e.Message);
				//Đặt ko dc thì lấy cái lần trước đã lưu
				FenvoRoManage.myAds = PlayerPrefs.GetInt ("ID_ADS", 1);
			}
			finally{
				// The flag is raised whether parsing worked or not, so LoadFirstAds always runs.
				isReadComplete = true;
			}
		}
	}

	void closeAds ()
	{
		isCompleteView = true;
		gamePlay.SetActive(true);
		myAds.SetActive (false);
		// Deactivating this object stops its LateUpdate, so the close happens only once.
		this.gameObject.SetActive(false);
	}


	//ID
	void LoadFirstAds(){

		Debug.Log ("My Ads : "+ FenvoRoManage.myAds);
		if ( FenvoRoManage.myAds ==0){
			myAds.SetActive (true);
		}
		else if (FenvoRoManage.myAds == 2){
			adsTaldarix.SetActive (true);
		}

		// Đếm số lần mở game =()
		if (PlayerPrefs.GetInt ("isFirst", 0) == 0){
			PlayerPrefs.SetInt ("isFirst", 1);
			closeAds ();
		}
		else {
			if (FenvoRoManage.myAds == 0){
				FenvoRoManage.myAds = 1;
			}
			else {
				FenvoRoManage.ShowAds(false, false, true);
			}
		}
	}
}
