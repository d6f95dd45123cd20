/// <summary>
/// Names for MainScript.gameState values.
/// </summary>
public static class GAME_STATE
{
    public const int INMAINMENU = 0;
}
