/*
 * Keeps one saved game in static fields and in two PlayerPrefs strings. SaveData copies the board,
 * score and tray ids and writes them. SaveRegister writes ';'-separated values while isSaveData is
 * true and blanks both strings otherwise. ReadRegister parses them back and sets isSaveData from
 * the stored flag.
 */
using UnityEngine;

using System.Text;

class SaveMap
{
    public static bool isSaveData;
    public static int[] mapInGame = new int[100];
    public static int curScore;
    public static int[] blockIngame = new int[3];

    public static void SaveData(int[] cells, int curscore, int[] blocks)
    {
        isSaveData = true;
        for (int i = 0; i < 100; ++i)
        {
            mapInGame[i] = cells[i];
        }
        curScore = curscore;
        // The tray array is kept by reference, while the board is copied.
        blockIngame = blocks;
        SaveRegister();
    }

    public static void SaveRegister() {
        if (isSaveData)
        {
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < 100; i++)
            {
                str.Append(mapInGame[i] + ";");
            }

            PlayerPrefs.SetString("SaveData_map", str.ToString());

            str = new StringBuilder();
            str.Append(isSaveData.ToString() + ";");
            str.Append(curScore.ToString() + ";");
            str.Append(blockIngame[0].ToString() + ";");
            str.Append(blockIngame[1].ToString() + ";");
            str.Append(blockIngame[2].ToString() + ";");
            PlayerPrefs.SetString("SaveData_tempData", str.ToString());
            
            Debug.Log("Save game");

            // Saving ends the application.
            Application.Quit();
        }
        else {
            PlayerPrefs.SetString("SaveData_map","");
            PlayerPrefs.SetString("SaveData_tempData","");

        }
    }
    public static void ReadRegister() {

        string[] map = PlayerPrefs.GetString("SaveData_map","").Split(';');
        // A blank string splits into one part, so no save is read; a full map has 101 parts
        // because of the trailing ';'.
        if (map.Length < 100)
        {
            isSaveData = false;
            return;
        }

        for (int i = 0; i < 100; ++i)
        {
            mapInGame[i] = System.Convert.ToInt16(map[i]);
        }

        string[] tempData = PlayerPrefs.GetString("SaveData_tempData", "").Split(';');
        // Layout is flag;score;slot0;slot1;slot2; with the flag written by bool.ToString as True
        // or False.
        isSaveData = System.Convert.ToBoolean(tempData[0]);
        curScore = System.Convert.ToInt32(tempData[1]);
        blockIngame[0] = System.Convert.ToInt32(tempData[2]);
        blockIngame[1] = System.Convert.ToInt32(tempData[3]);
        blockIngame[2] = System.Convert.ToInt32(tempData[4]);

        Debug.Log("Read game");
    }

}
