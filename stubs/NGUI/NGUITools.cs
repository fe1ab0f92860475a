// Stand-in for NGUI's NGUITools (NGUI stand-in).
public static class NGUITools
{
	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		return UnityEngine.Random.Range(min, max + 1);
	}
}
