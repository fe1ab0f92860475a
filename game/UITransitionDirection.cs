/// <summary>
/// Side a UI element slides in from or out to; None switches it at once.
/// </summary>
public enum UITransitionDirection
{
	None,
	Up,
	Down,
	Left,
	Right
}
