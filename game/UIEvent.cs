/// <summary>
/// What a HUD button does when clicked (UIClickEvent.ClickEvent); Default is "no event".
/// </summary>
public enum UIEvent
{
	Default,
	Ability,
	Tactic,
	UnitSelect,
	FastFoward,
	Option,
	SellUnit,
	UpgradeUnit,
	BuyUnit,
	LevelCompleted,
	LevelFailed,
	LoadNextLevel,
	ReturnToMenu,
	BGM,
	Sound
}
