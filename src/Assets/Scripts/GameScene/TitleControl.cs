/*
 * Runs a play session and holds its counters. On awake it kills any earlier instance and puts
 * itself and its player car into PO. StartGame zeroes the counters, recycles every live Obstacle
 * and RoadBoard, and resets grids, camera and car before the car moves; GameOver stops
 * PO.GameCameraHolder and records the best score and play count in PO.CurrentScoreVault. Rage
 * rises to RageBar.RageTotal, and CheckRage turns a full bar into one laser blade at the player,
 * which lasts until EndRageRelease.
 */
using UnityEngine;

[AddComponentMenu("TPScript/Class/TitleControl")]
public class TitleControl : TPObject
{
	public Player PlayerCar;
	public RageBar RageBar;

	public Obstacle[] ObstaclePrefabs;
	public RoadBoard RoadBoardPrefab;
	public RoadBoard RoadLineBoardPrefab;
	public TPParticle DarkSmokePrefab;
	public FireParticle FireParticlePrefab;
	public CrackParticle SmallGlassPrefab;
	public GameObject HitSparkPrefab;
	public GameObject OneSmokePrefab;
	public HitIcon HitIconPrefab;
	public LaserBlade LaserBladePrefab;

	public bool bReleaseRage;
	public bool bPlaying;
	public long Score;
	public int HitCars;

	//////////////////////////////////////////////////////////////////
	// override
	public override void TPObjectAwake()
	{
		if(PO.Title != null)
		{
			PO.Title.DieAll();
		}

		PO.Title = this;
		PO.Player = PlayerCar;
	}

	void Start()
	{
		PO.GameCameraHolder.StopAll();
		PO.Player.TitleMove();
		PO.GameCamera.ResetToTitlePosition();
	}

	//////////////////////////////////////////////////////////////////
	// Game flow
	void RecycleLive(System.Type type)
	{
		Object[] objs = FindObjectsOfType(type);
		for(int i = 0; i < objs.Length; i++)
			((TPObjectSuper)objs[i]).Recycle();
	}

	public void StartGame()
	{
		Score = 0;
		HitCars = 0;
		bPlaying = true;

		RecycleLive(typeof(Obstacle));
		RecycleLive(typeof(RoadBoard));

		PO.Grids.Reset();
		PO.GameCameraHolder.StartNewGame();
		PO.GameCamera.ResetPosition();

		Player car = PO.Player;
		car.StopEngineSound();
		car.StopTilt();
		car.PrepareNewGame();
		car.MoveTo(new Vector3(0f, 0f, car.GetRealPosZ()));
		car.SprRotateTo(0f);
		car.thisRigidbody2D.velocity = Vector2.zero;
		car.StartNewGame();
		car.GameMove();
	}

	public void GameOver()
	{
		bPlaying = false;
		PO.GameCameraHolder.StopAll();

		ScoreVault vault = PO.CurrentScoreVault;
		// Only a strictly higher score replaces the best.
		if(Score > vault.BestScore)
			vault.BestScore = Score;
		vault.TotalPlayingTimes++;

		Debug.Log("Crash: run over, score " + Score + ", best " + vault.BestScore + ", cars burnt " + HitCars);
	}

	//////////////////////////////////////////////////////////////////
	// Score and rage
	public void IncScore()
	{
		Score++;
		PO.CurrentScoreVault.TotalScore++;
		PO.GameCameraHolder.CheckScoreEvent();
	}

	public void IncRage()
	{
		IncRage(1);
	}

	public void IncRage(int add)
	{
		// Rage clamps at the total: with Rage at 9 of 10, IncRage(3) leaves 10.
		int rage = RageBar.Rage + add;
		if(rage > RageBar.RageTotal)
			rage = RageBar.RageTotal;
		RageBar.Rage = rage;
	}

	public void CheckRage()
	{
		// Nothing happens during a release, when the total is 0 or below, or when the bar is not
		// full.
		if(bReleaseRage || RageBar.RageTotal <= 0 || RageBar.Rage < RageBar.RageTotal)
			return;

		bReleaseRage = true;
		TPUnity.New(LaserBladePrefab, PO.Player.GetRealPos());
		RageBar.Rage = 0;
		RageBar.FlashRageUse();
	}

	public void EndRageRelease()
	{
		if(!bReleaseRage)
			return;
		bReleaseRage = false;
		RageBar.StopRageUse();
	}

	public void IncHitCar()
	{
		HitCars++;
	}
}
