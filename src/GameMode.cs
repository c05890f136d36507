/// <summary>
/// The rules of a match. The room property "gamemode" holds the number.
/// </summary>
public enum GameMode
{
	Deathmatch,
	OneShot,
	SuperBox,
	KingOfTheBoxes,
	TeamDeathMatch,
	CaptureTheFlag
}
