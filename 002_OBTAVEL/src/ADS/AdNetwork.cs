/*
 * Serializable enum of ad networks with explicit integer values.
 */
namespace OBTAVEL.ADS{

	[System.Serializable]
	public enum AdNetwork : int
	{
		NeatPlug = 0,
		GoogleAds = 1,
		HomeAds = 2,
		MobFox = 3,
		Kidoz = 4,
		MidGAD = 5,
		HighGAD = 6,
		Appodeal = 7
	}
	
}
