/*
 * Declares native functions linked into the iOS build, letting C# call share, ad, purchase, video
 * and Game Center code by these names.
 */
using System.Runtime.InteropServices;

public class IOSInterface {
    [DllImport("__Internal")]
    public static extern void Share();
    [DllImport("__Internal")]
    public static extern void Admob(bool isBanner, bool isVisible);
    [DllImport("__Internal")]
    public static extern void Inapp_BoughtItem(int id);
    [DllImport("__Internal")]
    public static extern void Watch_Vungle();
    [DllImport("__Internal")]
    public static extern void GameCenter(bool isLogin, bool isShowLeaderboard, int score);
}
