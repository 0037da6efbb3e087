/*
 * The first-time guide: three steps, each a line with one gap that a single-cell piece fills.
 * GamePlayController draws each step on NeedGuide and posts GuideDone when the line clears. A
 * marker shows which piece to drag; once done, the guide never comes back.
 */
using UnityEngine;

public class GuideController : MonoBehaviour {

    public static int isGuide = 0;
    public static bool isFirstBlock = false;
    public static bool isSecondBlock = false;

    public Transform _marker;

    bool isNeedPost = false;

    void Awake () {
        if (PlayerPrefs.GetInt("GuideDone", 0) == 0) {
            isGuide = 1;
            isNeedPost = true;
            this.RegisterListener(EventID.GuideDone, (sender, param) => NextStep());
        }
        else {
            gameObject.SetActive(false);
        }
    }

    void Update () {
        // The step is drawn only once the board and its pieces have been created.
        if (isNeedPost && GamePlayController.countTempBlocks != 0) {
            isNeedPost = false;
            this.PostEvent(EventID.NeedGuide, isGuide);
        }

        int slot = !isFirstBlock ? 0 : (!isSecondBlock ? 1 : 2);
        _marker.localPosition = new Vector3(-1.6f + 1.6f * slot, -1.9f, -0.5f);
    }

    void NextStep () {
        if (isGuide < 3) {
            ++isGuide;
            isNeedPost = true;
        }
        else {
            isGuide = 0;
            PlayerPrefs.SetInt("GuideDone", 1);
            gameObject.SetActive(false);
        }
    }
}
