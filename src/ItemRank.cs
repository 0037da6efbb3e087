/*
 * One leaderboard row. SetMyData positions it by its zero-based rank and writes the ordinal label,
 * SetData fills name and score, and ResetData blanks both.
 */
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

    /// <summary>
    /// Rows sit 0.4 apart starting at y 2.15, so index 2 lands at 1.35; indices past 2 read as
    /// (index + 1)th, so 3 becomes 4th.
    /// </summary>
    internal void SetMyData(int index)
    {
        transform.localScale = Vector3.one;
        transform.localPosition = new Vector3(0, StartItemY - index * stepItem);
        if (index > 2) {
            _mySTT.text = (index + 1) + "th";
        }
        else if (index == 0) {
            _mySTT.text = "1st";
        }
        else if (index == 1)
        {
            _mySTT.text = "2nd";
        } else
        {
            _mySTT.text = "3rd";
        }
    }
}
