/// <summary>
/// Normal comes first, so a level played without the mode menu plays normal.
/// </summary>
public enum GameMode
{
	NormalMode,
	EasyMode,
	HardMode
}
