/*
 * Overlay that requests an ad. EndAnimate opens the setting object when idAds is 0, or the
 * game-over object otherwise, then hides its parent.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

    public GameObject _mySetting;
    public GameObject _myOver;

    public static int idAds; // 0: open setting, 1: open score

    public void ShowAds() {

        FenvoRoManage.ShowAds(false, true, false);
 
    }

    public void EndAnimate()
    {
        if (idAds == 0) {
            _mySetting.SetActive(true);
        }
        else
        {
            _myOver.SetActive(true);
        }

        this.transform.parent.gameObject.SetActive(false);
    }
}
