/// <summary>
/// Current game mode (Global.currentMode). UIManager keeps one flag per value and indexes it by the
/// value, so the values run from 0 without gaps. Default is "no mode change" and the start value.
/// </summary>
public enum GameMode
{
	Default,
	Play,
	Pause,
	Tactic,
	UnitSelect,
	Briefing,
	Win,
	Lose,
	Gacha
}
