/* Stands in for the iOS app's own native code that IOSInterface calls via DllImport("__Internal"). */
#include <stdio.h>
#define P(...) (printf(__VA_ARGS__), putchar('\n'), fflush(stdout))
void Share(void) { P("Share"); }
void Admob(int isBanner, int isVisible) { P("Admob %d %d", isBanner, isVisible); }
void Inapp_BoughtItem(int id) { P("Inapp_BoughtItem %d", id); }
void Watch_Vungle(void) { P("Watch_Vungle"); }
void GameCenter(int isLogin, int isShowLeaderboard, int score) { P("GameCenter %d %d %d", isLogin, isShowLeaderboard, score); }
