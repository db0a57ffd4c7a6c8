/// <summary>
/// Serializable save record holding the best and total scores, the chosen car, event flags, rating
/// choices and play count; the constructor sets lastShareTime to the day before today.
/// </summary>
[System.Serializable]
public class ScoreVault
{
	public const int VALID_VERSION = 256;
	
	public int Version;
	
	public long BestScore;
	public System.DateTime lastShareTime;
	public int UnlockCarNeedShareTimes = 3;
	
	public ulong TotalScore;
	public PIXELOUTRUN.PLAYER_TYPE UseCar;
	
	public TPBitFlag64 Events;
	public bool bRatedGame;
	public bool bDeclineRateGame;
	public ulong TotalPlayingTimes;

	public ScoreVault() 
	{
		lastShareTime = System.DateTime.Today - new System.TimeSpan(System.TimeSpan.TicksPerDay);
	}
}
