/*
 * Holds the ad unit identifiers and leaderboard identifiers as static strings in two static
 * classes, plus the constant splashADTimes, all under the PIXELOUTRUN namespace.
 */
namespace PIXELOUTRUN
{
	public static class AdMob
	{
		public const ulong splashADTimes = 15;
		public static string bannerPublisherID = "YOUR_BANNER_AD_UNIT_ID";
		public static string splashPublisherID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	}

	public static class LeaderBoardId
	{
		public static string TOTAL_SCORE = "YOUR_TOTAL_SCORE_LEADERBOARD_ID";
		public static string SUPER_TOTAL_SCORE = "YOUR_SUPER_TOTAL_SCORE_LEADERBOARD_ID";
		public static string CARS_DESTROYED = "YOUR_CARS_DESTROYED_LEADERBOARD_ID";
	}
}
