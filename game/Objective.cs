/// <summary>
/// Level objective. Travel and GetToDestination are one objective: reach the destination point.
/// </summary>
public enum Objective
{
	Destroy,
	Escort,
	Travel,
	GetToDestination = Travel
}
