using UnityEngine;

public class ItemRank : MonoBehaviour {

    public TextMesh _myName;
    public TextMesh _myScore;
    public TextMesh _mySTT;
    
    static float StartItemY = 2.15f;
    static float stepItem = 0.4f;

    internal void ResetData()
    {
        _myName.text = string.Empty;
        _myScore.text= string.Empty;
    }

    internal void SetData(string name, string score, string id ="")
    {
        _myName.text = name;
        _myScore.text = score;
    }

    internal void SetMyData(int par)
    {
        transform.localScale = Vector3.one;
        transform.localPosition = new Vector3(0, StartItemY - par * stepItem);
        if (par > 2) {
            _mySTT.text = (par + 1) + "th";
        }
        else if (par == 0) {
            _mySTT.text = "1st";
        }
        else if (par == 1)
        {
            _mySTT.text = "2nd";
        } else
        {
            _mySTT.text = "3rd";
        }
    }
}
