/*
 * Builds the game scene in code and fakes device input for the console driver. Build clears shared
 * state, creates each root inactive, wires components and TitleControl's prefab slots, then
 * activates all roots and steps one frame. Prefabs hang under one inactive holder and never wake
 * themselves. Tilt, Touch and Untouch overwrite Input's acceleration and touch arrays, Wait runs
 * frames for a span of seconds, and Status sums up the run in one line.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PIXELOUTRUN;

public static class Scene
{
	static Transform prefabs;
	static TitleControl title;
	static List<GameObject> roots = new List<GameObject>();

	/// <summary>
	/// Parentless objects start inactive and are queued in roots, so their components wake only
	/// when Build switches them on, after every field is set; TitleControl.TPObjectAwake, for one,
	/// copies PlayerCar into PO.Player.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x, float y, int layer)
	{
		GameObject go = new GameObject(name);
		if(parent == null)
		{
			go.SetActive(false);
			roots.Add(go);
		}
		else
			go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.layer = layer;
		return go;
	}

	static BoxCollider2D Box(GameObject go, float w, float h)
	{
		BoxCollider2D c = go.AddComponent<BoxCollider2D>();
		c.size = new Vector2(w, h);
		return c;
	}

	static Rigidbody2D Body(GameObject go, bool kinematic, float drag)
	{
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		rb.isKinematic = kinematic;
		rb.drag = drag;
		return rb;
	}

	static ParticleSystem Particles(GameObject go, bool loop, float duration, float rate, bool play)
	{
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		ps.loop = loop;
		ps.duration = duration;
		ps.startLifetime = 0.5f;
		ps.emissionRate = rate;
		ps.playOnAwake = play;
		return ps;
	}

	/// <summary>
	/// One-shot emitters at 20 particles per second, parked under the inactive prefab holder.
	/// </summary>
	static T ParticlePrefab<T>(string name, float duration, bool dieDisable) where T : TPParticle
	{
		GameObject go = Obj(name, prefabs, 0f, 0f, 0);
		Particles(go, false, duration, 20f, true);
		T p = go.AddComponent<T>();
		p.bDieDisable = dieDisable;
		return p;
	}

	/// <summary>
	/// Two looping wheel-trail emitters sit 0.35 left and right of the car's centre and 0.7 behind
	/// it, with smoke 0.8 behind; all have zero rate and don't play on awake, so they start idle.
	/// </summary>
	static CarTrails Trails(GameObject car, Rigidbody2D body)
	{
		GameObject go = Obj("CarTrails", car.transform, 0f, 0f, 0);
		CarTrails t = go.AddComponent<CarTrails>();
		t.Trails = new ParticleSystem[] {
			Particles(Obj("TrailL", go.transform, -0.35f, -0.7f, 0), true, 1f, 0f, false),
			Particles(Obj("TrailR", go.transform, 0.35f, -0.7f, 0), true, 1f, 0f, false) };
		t.Smoke = Particles(Obj("Smoke", go.transform, 0f, -0.8f, 0), true, 1f, 0f, false);
		t.Car = body;
		t.lifeTime = 1f;
		t.size = 0.3f;
		t.trailColor = new Color(0f, 0f, 0f, 1f);
		return t;
	}

	/// <summary>
	/// Each obstacle prefab is stored in title.ObstaclePrefabs at its type's index, so title must
	/// exist first, and a later prefab of the same type would replace the earlier one.
	/// </summary>
	static T ObstaclePrefab<T>(OBSTACLE_TYPE type, int layer, float w, float h, bool kinematic) where T : Obstacle
	{
		GameObject go = Obj(type.ToString(), prefabs, 0f, 0f, layer);
		go.AddComponent<SpriteRenderer>();
		Body(go, kinematic, layer == 12 ? 1f : 0f);
		Box(go, w, h);
		T o = go.AddComponent<T>();
		o.type = type;
		title.ObstaclePrefabs[(int)type] = o;
		return o;
	}

	static T CarPrefab<T>(OBSTACLE_TYPE type, float maxSpeed, float startSpeed, float acc) where T : ObstacleCarBase
	{
		T car = ObstaclePrefab<T>(type, 13, 0.9f, 1.8f, false);
		car.MaxSpeed = maxSpeed;
		car.StartSpeed = startSpeed;
		car.AccForce = acc;
		car.DriftAngle = 15f;
		car.AngleToDec = 0.1f;
		car.AnglePerSec = 90f;
		car.Trails = Trails(car.gameObject, car.GetComponent<Rigidbody2D>());
		return car;
	}

	static T PlanePrefab<T>(OBSTACLE_TYPE type, float size, float maxSpeed, float startSpeed, float acc) where T : ObstaclePlaneBase
	{
		T plane = ObstaclePrefab<T>(type, 13, size, size, false);
		plane.MaxSpeed = maxSpeed;
		plane.StartSpeed = startSpeed;
		plane.AccForce = acc;
		plane.AngleToDec = 0.1f;
		plane.AnglePerSec = 30f;
		return plane;
	}

	static RoadBoard BoardPrefab(string name)
	{
		GameObject go = Obj(name, prefabs, 0f, 0f, 0);
		// Each edge wall is 0.5 wide and centred 0.25 beyond roadHalfWidth, so its inner face lies
		// on the road's edge: a half width of 3 puts the walls from 3 to 3.5 on each side.
		float edgeX = GameCameraHolderControl.roadHalfWidth + 0.25f;
		Box(Obj("EdgeL", go.transform, -edgeX, 0f, 8), 0.5f, GameCameraHolderControl.newRoadInterval);
		Box(Obj("EdgeR", go.transform, edgeX, 0f, 8), 0.5f, GameCameraHolderControl.newRoadInterval);
		return go.AddComponent<RoadBoard>();
	}

	public static void Build()
	{
		// Shared state, the fake screen, the frame rate and neutral input are all set before any
		// object exists.
		Host.Reset();
		TPObjectVault.ClearVaultData();
		PO.CurrentScoreVault = new ScoreVault();
		Screen.width = 960;
		Screen.height = 640;
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Application.targetFrameRate = 50;
		Tilt(0f);
		Untouch();

		roots.Clear();
		// This holder stays inactive and is not in roots, so prefabs under it never wake; only
		// their copies run.
		GameObject holderOfPrefabs = new GameObject("Prefabs");
		holderOfPrefabs.SetActive(false);
		prefabs = holderOfPrefabs.transform;

		GameObject sound = Obj("Sound", null, 0f, 0f, 0);
		// Silent clips: 22050 samples at 44100 Hz give each a length of 0.5 s.
		AudioClip[] clips = new AudioClip[23];
		for(int i = 0; i < clips.Length; i++)
			clips[i] = AudioClip.Create("snd" + i, 22050, 1, 44100, false);
		sound.AddComponent<SoundControl>().Clips = clips;

		GameObject controls = Obj("Controls", null, 0f, 0f, 0);
		controls.AddComponent<TPTouchControl>();
		controls.AddComponent<TPTiltControl>().bUseGyroscope = false;

		GameObject holder = Obj("GameCameraHolder", null, 0f, 0f, 0);
		holder.AddComponent<GameCameraHolderControl>();
		GameObject camGo = Obj("Main Camera", holder.transform, 0f, 0f, 0);
		// The camera sits 10 units back from z = 0; orthographicSize 6 shows 12 units of height,
		// and 18 of width at 960 by 640.
		camGo.transform.localPosition = new Vector3(0f, 0f, -10f);
		camGo.tag = "MainCamera";
		Camera cam = camGo.AddComponent<Camera>();
		cam.orthographicSize = 6f;
		camGo.AddComponent<GameCameraControl>();

		Obj("GridsLine", null, 0f, 2f, 0).AddComponent<GridsLine>();

		GameObject carGo = Obj("Player", null, 0f, 0f, 10);
		carGo.AddComponent<SpriteRenderer>();
		Rigidbody2D carBody = Body(carGo, false, 0f);
		Box(carGo, 0.9f, 1.8f);
		Obj("Shadow", carGo.transform, 0.1f, -0.1f, 0).AddComponent<Shadow>();
		Player car = carGo.AddComponent<Player>();
		car.CarType = PLAYER_TYPE.LAMBORGHINI_YELLOW;
		car.MaxSpeed = 15f;
		car.AccForce = 20f;
		car.DriftAngle = 12f;
		car.AngleToDec = 0.3f;
		car.Trails = Trails(carGo, carBody);

		GameObject rageGo = Obj("RageBar", null, 0f, 0f, 0);
		GameObject barGo = Obj("Bar", rageGo.transform, 0.05f, 0.5f, 0);
		barGo.AddComponent<GUITexture>().texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
		TPTextureBar bar = barGo.AddComponent<TPTextureBar>();
		// The chained assignment sets both the full size and the current size to 24 by 240.
		bar.FullOfPixelsIn960x640 = bar.PixelsIn960x640 = new Vector2(24f, 240f);
		RageBar rage = rageGo.AddComponent<RageBar>();
		rage.Bar = bar;

		GameObject titleGo = Obj("Title", null, 0f, 0f, 0);
		title = titleGo.AddComponent<TitleControl>();
		title.PlayerCar = car;
		title.RageBar = rage;
		// One slot for each OBSTACLE_TYPE value up to AIR_LINE_747; slots that no ObstaclePrefab
		// call fills stay null.
		title.ObstaclePrefabs = new Obstacle[(int)OBSTACLE_TYPE.AIR_LINE_747 + 1];
		title.RoadBoardPrefab = BoardPrefab("RoadBoard");
		title.RoadLineBoardPrefab = BoardPrefab("RoadLineBoard");
		title.DarkSmokePrefab = ParticlePrefab<TPParticle>("DarkSmoke", 2f, true);
		title.FireParticlePrefab = ParticlePrefab<FireParticle>("Fire", 3f, true);
		title.SmallGlassPrefab = ParticlePrefab<CrackParticle>("SmallGlass", 0.5f, false);
		title.HitSparkPrefab = ParticlePrefab<TPParticle>("HitSpark", 0.3f, false).gameObject;
		title.OneSmokePrefab = ParticlePrefab<TPParticle>("OneSmoke", 0.5f, false).gameObject;

		GameObject icon = Obj("HitIcon", prefabs, 0f, 0f, 0);
		icon.AddComponent<SpriteRenderer>();
		title.HitIconPrefab = icon.AddComponent<HitIcon>();

		GameObject blade = Obj("LaserBlade", prefabs, 0f, 0f, 9);
		blade.AddComponent<SpriteRenderer>();
		Body(blade, true, 0f);
		blade.AddComponent<CircleCollider2D>().radius = 2.5f;
		title.LaserBladePrefab = blade.AddComponent<LaserBlade>();

		ObstaclePrefab<LightObstacle>(OBSTACLE_TYPE.DUCK, 12, 0.8f, 0.8f, false);
		ObstaclePrefab<CrackObstacle>(OBSTACLE_TYPE.BOX_WOOD, 12, 0.9f, 0.9f, false).CrackParticlePrefab =
			ParticlePrefab<CrackParticle>("WoodCrack", 0.5f, false).gameObject;
		ObstaclePrefab<CrackObstacle>(OBSTACLE_TYPE.BALL_GLASS, 12, 0.8f, 0.8f, false).CrackParticlePrefab =
			title.SmallGlassPrefab.gameObject;
		ObstaclePrefab<CriticalObstacle>(OBSTACLE_TYPE.CAUTION_STONE, 8, 1f, 1f, true);
		// Dodge car types run upward from TypeBase, and top speed rises by 1 per type: 8 for the
		// first, 10 for the third.
		for(int i = 0; i < DodgeCar.MaxCarType; i++)
			CarPrefab<DodgeCar>(DodgeCar.TypeBase + i, 8f + i, 5f, 6f);
		CarPrefab<PoliceCar>(OBSTACLE_TYPE.DODGE_POLICE, 16f, 5f, 12f);
		PlanePrefab<AirFighter>(OBSTACLE_TYPE.AIR_FIGHTER, 2f, 25f, 5f, 20f);
		PlanePrefab<AirLine>(OBSTACLE_TYPE.AIR_LINE_747, 4f, 15f, 8f, 10f);

		// Roots switch on in creation order, Sound first and Title last, so their components wake
		// in that order.
		for(int i = 0; i < roots.Count; i++)
			roots[i].SetActive(true);
		// With a total of 10, ten IncRage calls fill the bar, and the next CheckRage releases a
		// blade.
		rage.RageTotal = 10;
		Host.RunFrames(1);
	}

	/// <summary>
	/// Turns a tilt in degrees into a unit gravity vector in the x-z plane: 0 gives (0, 0, -1), 30
	/// gives about (0.5, 0, -0.87) and 90 gives (1, 0, 0). The vector goes into both
	/// Input.acceleration and a single event lasting one frame step.
	/// </summary>
	public static void Tilt(float degrees)
	{
		float r = degrees * Mathf.Deg2Rad;
		Vector3 g = new Vector3(Mathf.Sin(r), 0f, -Mathf.Cos(r));
		Input.acceleration = g;
		AccelerationEvent e = new AccelerationEvent();
		e.acceleration = g;
		e.deltaTime = Host.FrameStep;
		Input.accelerationEvents = new AccelerationEvent[] { e };
	}

	public static void Touch(float x, float y)
	{
		// One touch with finger 0, in screen pixels; it stays in Input.touches until Touch or
		// Untouch replaces it.
		Touch t = new Touch();
		t.position = new Vector2(x, y);
		t.fingerId = 0;
		t.tapCount = 1;
		Input.touches = new Touch[] { t };
	}

	public static void Untouch()
	{
		Input.touches = new Touch[0];
	}

	public static void Wait(float seconds)
	{
		// Seconds become a rounded frame count: with a 0.02 s step, 0.5 runs 25 frames, and
		// anything under half a step runs none.
		Host.RunFrames(Mathf.RoundToInt(seconds / Host.FrameStep));
	}

	/// <summary>
	/// The angle is the car's z rotation folded into -180..180, so 350 shows as -10.0, and
	/// "released" follows the rage count while bReleaseRage is set.
	/// </summary>
	public static string Status()
	{
		Player car = PO.Player;
		ScoreVault vault = PO.CurrentScoreVault;
		Vector3 p = car.transform.position;
		return string.Format(CultureInfo.InvariantCulture,
			"t={0:0.00} car=({1:0.00},{2:0.00}) speed={3:0.00} angle={4:0.0} score={5} total={6} best={7} rage={8}/{9}{10} burnt={11} obstacles={12} boards={13} run={14}",
			Time.time, p.x, p.y, car.thisRigidbody2D.velocity.magnitude, TPMath.TrimAngle(car.transform.eulerAngles.z),
			title.Score, vault.TotalScore, vault.BestScore, title.RageBar.Rage, title.RageBar.RageTotal,
			title.bReleaseRage ? " released" : "", title.HitCars, Object.FindObjectsOfType(typeof(Obstacle)).Length, Object.FindObjectsOfType(typeof(RoadBoard)).Length, title.bPlaying ? "on" : "off");
	}
}
