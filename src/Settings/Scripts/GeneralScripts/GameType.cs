/// <summary>
/// Whether a game is for one player or for several.
/// </summary>
public enum GameType
{
	SINGLE_PLAYER,
	MULTI_PLAYER
}
