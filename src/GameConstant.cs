/// <summary>
/// State the scripts share across scenes.
/// </summary>
public static class GameConstant
{
	public static int currentObj;
	// 1 drives forward, -1 reverses.
	public static int moveDic = 1;
	// The level being played, 1-based.
	public static int levelNo = 1;
	// 1 crash, 2 win, 3 time-out.
	public static int finishType;
	public static bool winner;
	public static bool gameFinish;
	public static bool wl1, wl2, wl3, wl4;
}
