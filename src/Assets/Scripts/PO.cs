/// <summary>
/// Static slots through which scripts reach the player, title controller, cameras, grids and score
/// vault.
/// </summary>
public static class PO
{
	public static Player Player;
	public static TitleControl Title;
	public static GameCameraControl GameCamera;
	public static GameCameraHolderControl GameCameraHolder;
	public static GridsLine Grids;
	public static ScoreVault CurrentScoreVault = new ScoreVault();
}
