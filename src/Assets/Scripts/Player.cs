/*
 * Drives the player car, a CarBase, through title, race and death phases. TitleMove makes the body
 * kinematic and runs an idle loop; GameMove replaces it with a thread that calls UpdateSpeed every
 * frame. While bControlPlayer is set, Update steers from touch, falling back to tilt when
 * GetTouchOn returns false, with both paths smoothed by one shared queue, and then moves the
 * camera. A collision on layer 8 or 13 calls DieRandomDir, which spins the car and starts
 * Thread_ToDie to end the game.
 */
using UnityEngine;
using System.Collections;

public class Player : CarBase {
	public const float maxYSpeed = 20f;
	public const float maxXSpeed = 10f;
	public const float startYSpeed = 10f;
	public const float fireYForce = 1300f;
	public const float xSpeedMul = 0.4f;
	public const int dieRage = 2;

	public PIXELOUTRUN.PLAYER_TYPE CarType;

	TPQueueSmooth xAngleSmooth = new TPQueueSmooth(10, 0.01f, 0.001f, 3f);

	bool _bControlPlayer;
	public bool bControlPlayer
	{
		get { return _bControlPlayer; }
	}

	float lastXAngle;

	float _curXAngle;
	public float curTiltAngle
	{
		get { return _curXAngle; }
	}

	public bool bDie;

	Texture2D ScreenShot;

	public Texture2D GetScreenShot()
	{
		return ScreenShot;
	}

	public void ClearScreenShot()
	{
		if(ScreenShot == null)
			return;
		GameObject.Destroy(ScreenShot);
		ScreenShot = null;
	}

	/// <summary>
	/// Death timeline: trails emit for one second in total, and when TPBase.bIsIOS6Plus is set the
	/// frame is captured between the two waits. After that GameOver runs, and the car is
	/// deactivated and reset to the origin at its own depth.
	/// </summary>
	IEnumerator Thread_ToDie(TPCode t)
	{
		Trails.bEmit = true;
		yield return t.Idle(0.4f);
		
		if(TPBase.bIsIOS6Plus)
		{
			// ReadPixels copies the current render target, so waiting for the end of the frame
			// lets the finished frame be read.
			yield return new WaitForEndOfFrame();
			int width = Screen.width;
			int height = Screen.height;
			ScreenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
			// Read screen contents into the texture
			ScreenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			ScreenShot.Apply();
		}
		yield return t.Idle(0.6f);
		Trails.bEmit = false;

		PO.Title.GameOver();
		active = false;
		thisTransform.rotation = Quaternion.identity;
		thisTransform.position = new Vector3(0f, 0f, GetRealPosZ());
	}

	IEnumerator Thread_Speed(TPCode t)
	{
		while(t.bExecute)
		{
			UpdateSpeed();
			yield return null;
		}
	}

	IEnumerator Thread_TitleMove(TPCode t)
	{
		while(t.bExecute && bTitleMove)
		{
			float tlen = TPMath.RandomFloat(1f, 5f);
			yield return t.Idle(tlen);
			tlen = TPMath.RandomFloat(0.2f, 1f);
			yield return t.Idle(tlen);
		}
	}

	/// <summary>
	/// Example: an offset of (3, 5) with a right vector of (1, 0) gives a holder offset of 5 and a
	/// camera x fix of 3.
	/// </summary>
	public void UpdateCameraPos()
	{
		Vector2 vR = PO.GameCameraHolder.GetRealRight();
		Vector2 pP = GetRealPos() - PO.GameCameraHolder.GetPos();
		PO.GameCameraHolder.SetPlayerOffset(pP.y);

		float ps = Vector2.Dot(pP, vR);
		PO.GameCamera.SetFixPosX(ps);
	}

	void NewDarkSmokeParticle()
	{
		TPParticle p = TPUnity.New(PO.Title.DarkSmokePrefab, GetRealPos());
		p.SetParent(gameObject);
	}

	void NewFireParticle()
	{
		FireParticle p = TPUnity.New(PO.Title.FireParticlePrefab, GetRealPos());
		p.SetParent(gameObject);
	}

	public bool DieRandomDir()
	{
		EndThreadAll();

		Vector3 p = GetRealPos();
		StopEngineSound();
		TPBase.SoundObject.PlayOne(2);
		TPBase.SoundObject.PlayOne(8);
		CrackParticle cp = TPUnity.New(PO.Title.SmallGlassPrefab, p);
		cp.ExplodeDir(thisRigidbody2D.velocity);
		TPUnity.InstantiatePrefab(PO.Title.HitSparkPrefab, p);

		bDie = true;

		StopTilt();
		EndThreadAll();

		PO.Title.IncRage(dieRage);

		thisRigidbody2D.drag = 0.5f;
		// The spin sign follows the direction of travel: a velocity.x of -2 gives an angular
		// velocity between -600 and -900.
		thisRigidbody2D.angularVelocity = (thisRigidbody2D.velocity.x < 0f ? -1f : 1f) * TPMath.RandomFloat(600f, 900f);
		
		NewThread(new TPThread(Thread_ToDie));
		
		return true;
	}

	/// <summary>
	/// Resets the death state and physics for a new run and plays the car's start sound.
	/// StartNewGame then clears the drag left by DieRandomDir and starts the looping engine sound.
	/// </summary>
	public void PrepareNewGame()
	{
		ClearScreenShot();
		_curXAngle = 0f;
		active = true;
		bDie = false;
		bPauseAcc = false;
		Trails.Clear();
		thisCollider2D.isTrigger = false;
		thisRigidbody2D.isKinematic = false;
		thisRigidbody2D.angularVelocity = 0f;

		switch(CarType)
		{
		case PIXELOUTRUN.PLAYER_TYPE.LAMBORGHINI_YELLOW:
			TPBase.SoundObject.PlayOne(5);
			break;
		case PIXELOUTRUN.PLAYER_TYPE.SUPER_CAR_ONE:
			TPBase.SoundObject.PlayOne(18);
			break;
		}
	}

	public void StartNewGame()
	{
		thisRigidbody2D.drag = 0f;
		Trails.Clear();

		switch(CarType)
		{
		case PIXELOUTRUN.PLAYER_TYPE.LAMBORGHINI_YELLOW:
			EngineSound = TPBase.SoundObject.PlayOneVolume(6, 0.8f, true);
			break;
		case PIXELOUTRUN.PLAYER_TYPE.SUPER_CAR_ONE:
			EngineSound = TPBase.SoundObject.PlayOneVolume(19, 0.8f, true);
			break;
		}
	}

	/// <summary>
	/// Layer 8 also turns the collider into a trigger. On layer 13, a dead obstacle car or an
	/// active rage release leaves the player alive.
	/// </summary>
	void OnCollisionEnter2D(Collision2D collide)
	{
		if(bDie)
			return;

		switch(collide.gameObject.layer)
		{
		case 8:
			if(DieRandomDir())
				thisCollider2D.isTrigger = true;
			break;
		case 13:
			ObstacleCarBase eo = collide.gameObject.GetComponent<ObstacleCarBase>();
			if(eo != null)
			{
				if(eo.bDie || PO.Title.bReleaseRage)
					return;
			}
			DieRandomDir();
			break;
		}
	}

	bool bTitleMove;

	public void TitleMove()
	{
		ClearScreenShot();
		thisRigidbody2D.isKinematic = true;
		MoveTo(new Vector3(0f, 0f, GetRealPosZ()));
		bDie = false;
		bPauseAcc = false;
		active = true;

		StopTilt();
		EndThreadAll();
		bTitleMove = true;
		NewThread(new TPThread(Thread_TitleMove));
	}

	public void GameMove()
	{
		bTitleMove = false;
		EndThreadAll();
		NewThread(new TPThread(Thread_Speed));
		Trails.StartTireSoundThread();
	}

	void CalculateTiltAngle()
	{
		if(TPBase.TiltControl == null)
			return;

		_curXAngle = ReadTiltControl();

		// The sprite is rotated only when the smoothed angle changes.
		if(_curXAngle != lastXAngle)
		{
			SprRotateTo(_curXAngle);
			lastXAngle = _curXAngle;
		}
	}

	float ReadTiltControl()
	{
		// Paused time reads as zero tilt; otherwise the negated angle is smoothed and clamped to
		// the range -90 to 90.
		if(Time.timeScale == 0f || TPBase.TiltControl == null)
			return 0f;

		float curXAngle = -TPBase.TiltControl.accurateXAngle;

		xAngleSmooth.QueueSmoothFix(ref curXAngle, TPBase.TiltControl.accurateDeltaTime, -90f, 90f);
		return curXAngle;
	}

	/// <summary>
	/// Clearing the queue keeps old readings out of the next steering session.
	/// </summary>
	public void StopTilt()
	{
		_bControlPlayer = false;
		xAngleSmooth.Clear();
	}

	public void StartTilt()
	{
		_bControlPlayer = true;
	}

	void Start()
	{
		thisRigidbody2D.isKinematic = true;
	}

	/// <summary>
	/// Example: a width of 1080 gives a half of 540; a touch at x 810 is 270 right of centre, so
	/// the angle is -45 before smoothing.
	/// </summary>
	void CalculateTouchAngle(Vector2 touchPos)
	{
		if(Time.timeScale == 0f)
			return;
		
		// The shift halves in integers, so a width of 1081 also gives 540.
		float mscrnXHalf = Screen.width>>1;
		float xmid = touchPos.x - mscrnXHalf;
		
		if(xmid > 0f)
		{
			_curXAngle = Mathf.Lerp(0f, -90f, xmid/mscrnXHalf);
		}
		else
		{
			_curXAngle = Mathf.Lerp(0f, 90f, -xmid/mscrnXHalf);
		}
		
		xAngleSmooth.QueueSmoothFix(ref _curXAngle, TPBase.TiltControl.accurateDeltaTime, -90f, 90f);
		
		if(_curXAngle != lastXAngle)
		{
			SprRotateTo(_curXAngle);
			lastXAngle = _curXAngle;
		}
	}

	bool TouchCallback(Touch touch)
	{
		CalculateTouchAngle(touch.position);
		return true;
	}

	void Update()
	{
		if(bTitleMove || bDie)
			return;

		if(_bControlPlayer)
		{
			if(!TPBase.TouchControl.GetTouchOn(TouchCallback))
				CalculateTiltAngle();
		}
		
		if(PO.GameCameraHolder == null || !PO.GameCameraHolder.bMoveCamera)
			return;
		
		UpdateCameraPos();
	}
}
