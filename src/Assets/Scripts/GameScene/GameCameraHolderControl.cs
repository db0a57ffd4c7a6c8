/*
 * Streams the endless road ahead of the camera holder and seeds it with obstacles. Each LateUpdate
 * moves the holder up by the pending player offset, and FeedNewRows lays road boards until the
 * road top is far enough above the holder. Each board shifts the road centre by the current slope
 * and counts roadLen down. At a segment's midpoint MakeObstacle either drops a single obstacle or
 * starts a pattern: it adds a handler to BuildRoadEvent and extends roadLen, and that handler
 * spawns obstacles at fixed roadLen values and then unsubscribes itself. Score milestones set
 * event flags, which MakeObstacle consumes on later straight segments.
 */
using System;
using UnityEngine;
using static TPBase;
using PIXELOUTRUN;

/// <summary>
/// Game camera holder control.
/// </summary>
[AddComponentMenu("TPScript/Class/GameCameraHolderControl")]
public class GameCameraHolderControl : TPObject
{
	public const float MoveTime = 0.1f;
	/// <summary>
	/// Boards are added until roadTop is at least this far above the holder's Y.
	/// </summary>
	public const float newRoadToHolderDist = 15f;
	/// <summary>
	/// Vertical spacing between consecutive road boards, and the amount roadTop grows per board.
	/// </summary>
	public const float newRoadInterval = 1.7f;
	/// <summary>
	/// Largest sideways shift per board on a curve. With newRoadXVecMin it bounds the slope to
	/// between 0.187 and 0.935 in either direction, e.g. a slope of 0.5 moves the road centre 5
	/// units over 10 boards.
	/// </summary>
	public const float newRoadXVecInterval = 0.93500006f;
	public const float newRoadXVecMin = 0.18700002f;
	public const float roadHalfWidth = 4.7f;
	public const float quaterRoadWidth = roadHalfWidth / 2;
	public const float obstacleWidth = 1.5f;
	public const float obstacleHalfWidth = obstacleWidth / 2;
	public const float obstacleVCarFullHalfRoadWidth = 3.9f;
	/// <summary>
	/// Obstacles are kept within this distance of the road centre roadX. The row helpers drop any
	/// item that would fall outside it.
	/// </summary>
	public const float obstacleHalfRoadWidth = 3.1999998f;
	public const float airfighterHalfRoadWidth = 2.4499998f;
	public const float airlineHalfRoadWidth = 1.6999998f;
	public const int rowCount = 6;
	public const int rowMid = rowCount - 2;
	public const int rowCameraHolder = 5; // 0 base

    /// <summary>
    /// Multicast list of the active pattern handlers. DecRoadLen calls it once per new board, each
    /// handler acts on chosen roadLen values and removes itself, and NewRoadArrange clears it at
    /// the end of each segment.
    /// </summary>
    public System.Action BuildRoadEvent;

    /// <summary>
    /// A total score that is an exact multiple of one of these arms the matching event in
    /// CheckScoreEvent, e.g. 194 = 2 × 97 arms the police car event.
    /// </summary>
    public const ulong POLICE_CAR_MOD = 97;
    public const ulong AIR_FIGHTER_MOD = 191;
    public const ulong AIR_LINE_MOD = 373;

    /// <summary>
    /// Keys into PO.CurrentScoreVault.Events for the three event flags below.
    /// </summary>
    private const ulong mbPoliceCarEvent = 1;
    private const ulong mbAirFighterEvent = 2;
    private const ulong mbAirLineEvent = 4;

	/// <summary>
	/// Event flags live in the score vault, not in this component, and stay set until MakeObstacle
	/// consumes one on a straight segment.
	/// </summary>
	bool bPoliceCarEvent { get { return PO.CurrentScoreVault.Events[mbPoliceCarEvent]; } set { PO.CurrentScoreVault.Events[mbPoliceCarEvent] = value; } }
	bool bAirLineEvent { get { return PO.CurrentScoreVault.Events[mbAirLineEvent]; } set { PO.CurrentScoreVault.Events[mbAirLineEvent] = value; } }
	bool bAirFighterEvent { get { return PO.CurrentScoreVault.Events[mbAirFighterEvent]; } set { PO.CurrentScoreVault.Events[mbAirFighterEvent] = value; } }

	/// <summary>
	/// Set when an event pattern starts. The next straight midpoint only clears it, so events never
	/// start on two straight midpoints in a row.
	/// </summary>
	bool bJustEvent = false;
	/// <summary>
	/// True after a light-obstacle pattern was chosen, which blocks another light pattern at the
	/// next midpoint.
	/// </summary>
	bool bJustLightObstacle = false;

	bool _bMoveCamera = false;
	public bool bMoveCamera { get { return _bMoveCamera; } }

	/// <summary>
	/// Target position computed by CameraHolderMoved and applied in HolderUpdate.
	/// </summary>
	Vector3	toPos = Vector3.zero;

	/// <summary>
	/// True for the straight that follows a curve. DecRoadLen skips MakeObstacle for it, so that
	/// stretch gets no new pattern.
	/// </summary>
	bool	bBackStraight = false;

	/// <summary>
	/// Boards left in the current segment, counted down by DecRoadLen. Patterns extend it and key
	/// their spawns on its value.
	/// </summary>
	int		roadLen = 0;
	/// <summary>
	/// Value of roadLen at which MakeObstacle runs. It is set to roadLen + 1 once a decision is
	/// made, so a strictly decreasing roadLen can never match it again in this segment.
	/// </summary>
	int		roadMidLen =0;
	/// <summary>
	/// Road centre X and its change per board, which is 0 on straights.
	/// </summary>
	float	roadX = 0;
	float	roadXVec = 0;
	/// <summary>
	/// Y of the most recently placed board; new obstacles spawn at this height.
	/// </summary>
	float	roadTop = 0;

	/// <summary>
	/// Vertical distance to move the holder on the next CameraHolderMoved; it is used there and
	/// reset to zero.
	/// </summary>
	float	PlayerOffset = 0;

	//////////////////////////////////////////////////////////////////
	// override
	public override void TPObjectAwake()
	{
		// Only one holder stays registered: a previous one is torn down before this one replaces
		// it in PO.
		if(PO.GameCameraHolder != null)
		{
			PO.GameCameraHolder.DieAll();
		}

		PO.GameCameraHolder = this;
	}

	//////////////////////////////////////////////////////////////////
	// CamerHolder Control
	void GetWoodBoxObstacles(float ox, int count)
	{
		// Places up to count boxes around ox, spaced by obstacleWidth times TPMath.GetBounceId(i).
		// Any box whose offset from roadX goes past ±obstacleHalfRoadWidth is skipped rather than
		// clamped, so fewer than count can appear. Example: ox − roadX = 2.5 with a delta of 1.5
		// gives 4.0 > 3.2, so that box is dropped.
		for(int i=0; i<count; i++)
		{
			float delta, nextRoadX;
			delta = obstacleWidth * TPMath.GetBounceId(i);
			nextRoadX = ox + delta - roadX;
			if(nextRoadX < 0.0f)
			{
				if(nextRoadX < -obstacleHalfRoadWidth)
				{
					continue;
				}
			}
			else if(nextRoadX > obstacleHalfRoadWidth)
			{
				continue;
			}

			var nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.BOX_WOOD);
			nextBox.SprRotateTo(0.0f);
			nextBox.MoveToNoCollide(new Vector3(ox + delta, roadTop, nextBox.GetRealPosZ()));
		}
	}

	/// <summary>
	/// Same placement and edge check as GetWoodBoxObstacles, using glass balls.
	/// </summary>
	void GetGlassBallObstacles(float ox, int count)
	{
		for(int i=0; i<count; i++)
		{
			float delta, nextRoadX;
			delta = obstacleWidth * TPMath.GetBounceId(i);
			nextRoadX = ox + delta - roadX;
			if(nextRoadX < 0.0f)
			{
				if(nextRoadX < -obstacleHalfRoadWidth)
				{
					continue;
				}
			}
			else if(nextRoadX > obstacleHalfRoadWidth)
			{
				continue;
			}

			var nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.BALL_GLASS);
			nextBox.SprRotateTo(0.0f);
			nextBox.MoveToNoCollide(new Vector3(ox + delta, roadTop, nextBox.GetRealPosZ()));
		}
	}

	/// <summary>
	/// Same placement and edge check as GetWoodBoxObstacles, but each item gets a random
	/// OBSTACLE_TYPE value up to BALL_GLASS and a random rotation.
	/// </summary>
	void GetLightObstaclesRandom(float ox, int count)
	{
		for(int i=0; i<count; i++)
		{
			float delta, nextRoadX;
			delta = obstacleWidth * TPMath.GetBounceId(i);
			nextRoadX = ox + delta - roadX;
			if(nextRoadX < 0.0f)
			{
				if(nextRoadX < -obstacleHalfRoadWidth)
				{
					continue;
				}
			}
			else if(nextRoadX > obstacleHalfRoadWidth)
			{
				continue;
			}

			var nextBox = Obstacle.GetObstacle((OBSTACLE_TYPE)TPMath.RandomInt(0, (int)OBSTACLE_TYPE.BALL_GLASS + 1));
			nextBox.SprRotateTo(TPMath.RandomFloat(-180.0f, 180.0f));
			nextBox.MoveToNoCollide(new Vector3(ox + delta, roadTop, nextBox.GetRealPosZ()));
		}
	}

	/// <summary>
	/// Even odds of a caution stone or of a random car with a random heading and a random move mode
	/// up to STOP. Either one goes at a random X within the obstacle band.
	/// </summary>
	void GetCriticalObstacleRandom()
	{
		Obstacle newObstacle;
		if(TPMath.RandomInt(100) < 50)
		{
			newObstacle = Obstacle.GetObstacle(OBSTACLE_TYPE.CAUTION_STONE);
		}
		else
		{
			DodgeCar dobj;
			int fromId = TPMath.RandomInt(DodgeCar.MaxCarType);
			newObstacle = Obstacle.GetObstacle(DodgeCar.TypeBase + fromId);
			dobj = (DodgeCar)newObstacle;
			dobj.MoveMode = (DodgeCar.MODE)TPMath.RandomInt(0, (int)DodgeCar.MODE.STOP + 1);
			newObstacle.SprRotateTo(TPMath.RandomFloat(-180.0f, 180.0f));
		}

		newObstacle.MoveTo(new Vector3(roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth), roadTop, newObstacle.GetRealPosZ()));
	}

    /// <summary>
    /// Spawns a car at the right road edge, angled 45 degrees and set to turn left across the road.
    /// </summary>
    void GetRightSideCar()
    {
        float startRoadX = roadX + obstacleHalfRoadWidth;

        DodgeCar dobj = (DodgeCar)Obstacle.GetObstacle(DodgeCar.TypeBase + TPMath.RandomInt(DodgeCar.MaxCarType));
        dobj.MoveMode = DodgeCar.MODE.TURN_LEFT_90;
        dobj.SprRotateTo(45);

        dobj.MoveToNoCollide(new Vector3(startRoadX, roadTop, dobj.GetRealPosZ()));
    }

    /// <summary>
    /// Mirror of GetRightSideCar: the car starts at the left edge and turns right.
    /// </summary>
    void GetLeftSideCar()
    {
        float startRoadX = roadX - obstacleHalfRoadWidth;

        DodgeCar dobj = (DodgeCar)Obstacle.GetObstacle(DodgeCar.TypeBase + TPMath.RandomInt(DodgeCar.MaxCarType));
        dobj.MoveMode = DodgeCar.MODE.TURN_RIGHT_90;
        dobj.SprRotateTo(-45);

        dobj.MoveToNoCollide(new Vector3(startRoadX, roadTop, dobj.GetRealPosZ()));
    }

	/// <summary>
	/// A stopped car at a random X in the band, with a random heading.
	/// </summary>
	void GetStopCar()
	{
		float startRoadX = roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth);
		
		DodgeCar dobj = (DodgeCar)Obstacle.GetObstacle(DodgeCar.TypeBase + TPMath.RandomInt(DodgeCar.MaxCarType));
		dobj.MoveMode = DodgeCar.MODE.STOP;
		dobj.SprRotateTo(TPMath.RandomFloat(-180.0f, 180.0f));
		
		dobj.MoveToNoCollide(new Vector3(startRoadX, roadTop, dobj.GetRealPosZ()));
	}

    /// <summary>
    /// A car whose mode is drawn from the DodgeCar.MODE values between MAX_SPEED and TURN_RIGHT_90,
    /// at a random X and heading.
    /// </summary>
    void GetCrazyCar()
	{
		float startRoadX = roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth);
		
		DodgeCar dobj = (DodgeCar)Obstacle.GetObstacle(DodgeCar.TypeBase + TPMath.RandomInt(DodgeCar.MaxCarType));
        dobj.MoveMode = (DodgeCar.MODE)TPMath.RandomInt((int)DodgeCar.MODE.MAX_SPEED, (int)DodgeCar.MODE.TURN_RIGHT_90 + 1);
        dobj.SprRotateTo(TPMath.RandomFloat(-180.0f, 180.0f));

        dobj.MoveToNoCollide(new Vector3(startRoadX, roadTop, dobj.GetRealPosZ()));
    }

	/// <summary>
	/// Pattern that follows a single police car. roadLen is raised by 30 from the midpoint (e.g. 6
	/// → 36), then this drops a box at 20, another police car at 15 and a 3- or 5-box row at 10,
	/// and unsubscribes.
	/// </summary>
	void PoliceCarSubObstacles()
	{
		switch(roadLen)
		{
		case 20:
		{
			float startRoadX = roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth);

			var nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.BOX_WOOD);
			nextBox.SprRotateTo(0.0f);
			nextBox.MoveToNoCollide(new Vector3(startRoadX, roadTop, nextBox.GetRealPosZ()));
			break;
		}
		case 15:
		{
			var nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.DODGE_POLICE);
			float startRoadX = roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth);
			nextBox.SprRotateTo(0.0f);
			nextBox.MoveToNoCollide(new Vector3(startRoadX, roadTop, nextBox.GetRealPosZ()));
			break;
		}
		case 10:
		{
			int count = TPMath.RandomInt(100) < 50 ? 3 : 5;
			float startRoadX = roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth);

			GetWoodBoxObstacles(startRoadX, count);
            BuildRoadEvent -= PoliceCarSubObstacles;

			break;
		}
		default:
			break;
		}	
	}

	/// <summary>
	/// Police event pattern, started with roadLen + 60 so the count begins at 62 or more. It places
	/// police cars at 60, 56, 52 and 44 at the edges and the centre. At 48 there is a 30% chance
	/// the handler unsubscribes early and skips 44; otherwise it removes itself at 43.
	/// </summary>
	void MorePoliceCarSubObstacles()
	{
		switch(roadLen)
		{
		case 48:
			if(TPMath.RandomInt(100) < 70)
			{
				var nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.DODGE_POLICE);
				nextBox.SprRotateTo(0.0f);
				nextBox.MoveToNoCollide(new Vector3(roadX - obstacleHalfRoadWidth, roadTop, nextBox.GetRealPosZ()));
			}
			else
			{
				BuildRoadEvent -= MorePoliceCarSubObstacles;
			}
			break;
		case 44:
		case 60:
		{
			var nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.DODGE_POLICE);
			nextBox.SprRotateTo(0.0f);
			nextBox.MoveToNoCollide(new Vector3(roadX + obstacleHalfRoadWidth, roadTop, nextBox.GetRealPosZ()));
			break;
		}
		case 56:
		{
			var nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.DODGE_POLICE);
			nextBox.SprRotateTo(0.0f);
			nextBox.MoveToNoCollide(new Vector3(roadX - obstacleHalfRoadWidth, roadTop, nextBox.GetRealPosZ()));

			break;
		}
		case 52:
		{
			var nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.DODGE_POLICE);
			nextBox.SprRotateTo(0.0f);
			nextBox.MoveToNoCollide(new Vector3(roadX, roadTop, nextBox.GetRealPosZ()));
			break;
		}
		case 43:
			BuildRoadEvent -= MorePoliceCarSubObstacles;
			break;
		default:
			break;
		}	
	}

	/// <summary>
	/// Air fighter pattern (roadLen + 90): cars cut in from the left at 65, 63 and 61 and from the
	/// right at 66, 64 and 62, then the handler is removed at 60.
	/// </summary>
	void AirFighterSubObstacles()
	{
		switch(roadLen)
		{
		case 61:
		case 63:
		case 65:
			GetLeftSideCar();
			break;
		case 62:
		case 64:
		case 66:
			GetRightSideCar();
			break;
		case 60:
			BuildRoadEvent -= AirFighterSubObstacles;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Air liner pattern for a plane that starts left of centre (roadLen + 90): reversing cars at
	/// 65, 61, 57 and 53, then three glass balls and removal once roadLen drops below 6.
	/// </summary>
	void AirLineLeftSubObstacles()
	{
		if(roadLen < 6)
		{
			GetGlassBallObstacles(roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth), 3);
			BuildRoadEvent -= AirLineLeftSubObstacles;
		}
		else if(roadLen > 52)
		{
			switch(roadLen)			
			{
			case 53:
			case 57:
			case 61:
			case 65:
				float startRoadX = roadX + TPMath.RandomFloat(-obstacleVCarFullHalfRoadWidth);
				DodgeCar dobj = (DodgeCar)Obstacle.GetObstacle(DodgeCar.TypeBase + TPMath.RandomInt(DodgeCar.MaxCarType));
				dobj.MoveMode = DodgeCar.MODE.REVERSE;
				dobj.SprRotateTo(180);
				
				dobj.MoveToNoCollide(new Vector3(startRoadX, roadTop, dobj.GetRealPosZ()));
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Mirror of AirLineLeftSubObstacles for a plane that starts right of centre; it differs only
	/// in the X draw for the reversing cars.
	/// </summary>
	void AirLineRightSubObstacles()
	{
		if(roadLen < 6)
		{
			GetGlassBallObstacles(roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth), 3);
			BuildRoadEvent -= AirLineRightSubObstacles;
		}
		else if(roadLen > 52)
		{
			switch(roadLen)
			{
			case 53:
			case 57:
			case 61:
			case 65:
				float startRoadX = roadX + TPMath.RandomFloat(obstacleVCarFullHalfRoadWidth);
				DodgeCar dobj = (DodgeCar)Obstacle.GetObstacle(DodgeCar.TypeBase + TPMath.RandomInt(DodgeCar.MaxCarType));
				dobj.MoveMode = DodgeCar.MODE.REVERSE;
				dobj.SprRotateTo(180);
				
				dobj.MoveToNoCollide(new Vector3(startRoadX, roadTop, dobj.GetRealPosZ()));
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Slow-car pattern. MakeObstacle raises roadLen by 31, e.g. from midpoint 6 to 37, so this
	/// handler spawns a slow forward-chasing car every third board from 31 down to 10, eight in
	/// all, and unsubscribes at 9.
	/// </summary>
	void SlowCarsSubObstacles()
	{
		switch(roadLen)
		{
		case 10:
		case 13:
		case 16:
		case 19:
		case 22:
		case 25:
		case 28:
		case 31:
		{
			float startRoadX = roadX + TPMath.RandomFloat(-obstacleVCarFullHalfRoadWidth, obstacleVCarFullHalfRoadWidth);
			
			DodgeCar dobj = (DodgeCar)Obstacle.GetObstacle(DodgeCar.TypeBase + TPMath.RandomInt(DodgeCar.MaxCarType));
			dobj.MoveMode = DodgeCar.MODE.SLOW_FORWARD_CHASE;
			dobj.SprRotateTo(0);
			
			dobj.MoveToNoCollide(new Vector3(startRoadX, roadTop, dobj.GetRealPosZ()));
			break;
		}
		case 9:
			BuildRoadEvent -= SlowCarsSubObstacles;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Crazy cars on odd roadLen values 21 to 7 (started at +21), then a light cluster and removal
	/// at 5.
	/// </summary>
	void MoreCrazyCarSubObstacles()
	{
		switch(roadLen)
		{
		case 7:
		case 9:
		case 11:
		case 13:
		case 15:
		case 17:
		case 19:
		case 21:
			GetCrazyCar();
			break;
		case 5:
			GetLightObstaclesRandom(roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth), TPMath.RandomInt(1, 5));
			BuildRoadEvent -= MoreCrazyCarSubObstacles;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Curve pattern (+8): at 7 there is a 70% chance of one side car, left or right with even
	/// odds; at 5 a light cluster, then removal.
	/// </summary>
	void SomeCarAndLightSubObstacles()
	{
		if(roadLen == 5)
		{
			GetLightObstaclesRandom(roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth), TPMath.RandomInt(1, 5));
			BuildRoadEvent -= SomeCarAndLightSubObstacles;
		}
		else if(roadLen == 7 && TPMath.RandomInt(100) < 70)
		{
			if(TPMath.RandomInt(100) < 50)
			{
                GetLeftSideCar();
			}
			else
			{
                GetRightSideCar();
			}
		}
	}

	/// <summary>
	/// Curve pattern (+18): right-edge cars at 16, 12, 8 and 4 and left-edge cars at 18, 14, 10 and
	/// 6, so the sides alternate every two boards. A light cluster and removal come at 3.
	/// </summary>
	void MoreCarSubObstacles()
	{
		switch(roadLen)
		{
		case 4:
		case 8:
		case 12:
		case 16:
            GetRightSideCar();
			break;
		case 6:
		case 10:
		case 14:
		case 18:
            GetLeftSideCar();
			break;
		case 3:
			GetLightObstaclesRandom(roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth), TPMath.RandomInt(1, 3));
			BuildRoadEvent -= MoreCarSubObstacles;
			break;
		default:
			break;
		}	
	}

	/// <summary>
	/// Curve pattern (+17): stopped cars on odd values 17 to 7, then a light cluster and removal at
	/// 5.
	/// </summary>
	void MoreStopCarSubObstacles()
	{
		switch(roadLen)
		{
		case 7:
		case 9:
		case 11:
		case 13:
		case 15:
		case 17:
			GetStopCar();
			break;
		case 5:
			GetLightObstaclesRandom(roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth), TPMath.RandomInt(1, 5));
			BuildRoadEvent -= MoreStopCarSubObstacles;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Light pattern (+17): one random light obstacle at odd values 15 to 7, a row of five boxes
	/// centred on the road at 17, and five glass balls plus removal at 5.
	/// </summary>
	void MoreLightSubObstacles()
	{
		switch(roadLen)
		{
		case 7:
		case 9:
		case 11:
		case 13:
		case 15:
			GetLightObstaclesRandom(roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth), 1);
			break;
		case 17:
			GetWoodBoxObstacles(roadX, 5);
			break;
		case 5:
			GetGlassBallObstacles(roadX, 5);
			BuildRoadEvent -= MoreLightSubObstacles;
			break;
		default:
			break;
		}	
	}

	/// <summary>
	/// Caution stones every fifth board from 25 to 5 (started at +25), with removal at 4.
	/// </summary>
	void CautionStonesSubObstacles()
	{
		switch(roadLen)
		{
		case 5:
		case 10:
		case 15:
		case 20:
		case 25:
		{
			Obstacle newObstacle;
			newObstacle = Obstacle.GetObstacle(OBSTACLE_TYPE.CAUTION_STONE);
			float startRoadX = roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth);
            newObstacle.MoveTo(new Vector3(startRoadX, roadTop, newObstacle.GetRealPosZ()));
            break;
        }
        case 4:
            BuildRoadEvent -= CautionStonesSubObstacles;
            break;
        default:
            break;
		}
	}

	/// <summary>
	/// Same timing as CautionStonesSubObstacles, with crazy cars instead of stones at 20 and 10.
	/// </summary>
	void CarsInCautionStonesSubObstacles()
	{
		switch(roadLen)
		{
		case 10:
		case 20:
            GetCrazyCar();
            break;
		case 5:
		case 15:
		case 25:
		{
			Obstacle newObstacle;
			newObstacle = Obstacle.GetObstacle(OBSTACLE_TYPE.CAUTION_STONE);
			float startRoadX = roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth);
            newObstacle.MoveTo(new Vector3(startRoadX, roadTop, newObstacle.GetRealPosZ()));
			break;
		}
		case 4:
			BuildRoadEvent -= CarsInCautionStonesSubObstacles;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Follows the two-edge police pair (+30): reversing cars near the centre quarter at 19, 17,
	/// 15, 11 and 9, a crazy car at 13, and a glass ball plus removal once roadLen is below 6.
	/// </summary>
	void DualPoliceSubObstacles()
	{
		if(roadLen < 6)
		{
			GetGlassBallObstacles(roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth), 1);
			BuildRoadEvent -= DualPoliceSubObstacles;
		}
		else if(roadLen > 8)
		{
			switch(roadLen)
			{
			case 13:
                GetCrazyCar();
                break;
			case 9:
			case 11:
			case 15:
			case 17:
			case 19:
                DodgeCar dobj = (DodgeCar)Obstacle.GetObstacle(DodgeCar.TypeBase + TPMath.RandomInt(DodgeCar.MaxCarType));
                dobj.MoveMode = DodgeCar.MODE.REVERSE;
                dobj.SprRotateTo(180);

                dobj.MoveToNoCollide(new Vector3(roadX + TPMath.RandomFloat(-quaterRoadWidth, quaterRoadWidth), roadTop, dobj.GetRealPosZ()));
                break;
			default:
				break;
			}
		}
	}

	//////////////////////////////////////////////////////////////////
	// Road Rows Control
	void NewRoadArrange()
	{
		// Starts a new segment, dropping any pattern still subscribed.
		BuildRoadEvent = null;
		
		// After a curve the road always straightens for a short stretch. bBackStraight marks it so
		// it gets no obstacle decision.
		if(roadXVec != 0)
		{
			bBackStraight = true;
			roadLen = TPMath.RandomInt(4, 8);
			roadXVec = 0.0f;
		}
		else
		{
			bBackStraight = false;
            // From a straight: a random length, then even odds of staying straight; otherwise even
            // odds of a left or right curve, with the slope magnitude in the min–max range.
            roadLen = TPMath.RandomInt(5, 20);
			if(TPMath.RandomInt(100) < 50)
			{
				roadXVec = 0.0f;
			}
			else if(TPMath.RandomInt(100) < 50)
			{
				roadXVec = TPMath.RandomFloat(-newRoadXVecInterval, -newRoadXVecMin);
			}
			else
			{
				roadXVec = TPMath.RandomFloat(newRoadXVecMin, newRoadXVecInterval);
			}
		}

		// The midpoint is half the length rounded down, e.g. 13 gives 6.
		roadMidLen = roadLen >> 1;
	}

	void StartGameRoadArrange()
	{
		// Fixed 20-board opening segment. It is straight at X 0, starts at the grid line's Y, and
		// makes its first obstacle decision at roadLen 10.
		roadLen = 20;
		roadMidLen = roadLen >> 1;
		roadTop = PO.Grids.GetRealPosY();
		roadXVec = roadX = 0.0f;
	}


	/// <summary>
	/// Runs once per segment, at the midpoint. Every branch that starts a pattern extends roadLen
	/// past the handler's first spawn value and sets roadMidLen = roadLen + 1, so this is not
	/// called again before NewRoadArrange.
	/// </summary>
	void MakeObstacle() //roadLen == roadMidLen
	{
		// Straight segments can start score events or straight patterns; curves use the other
		// branch.
		if(roadXVec == 0.0f) //first
		{
			// Right after an event, events are skipped once and the random patterns are used
			// instead; pending flags stay set.
			if(bJustEvent)
			{
				bJustEvent = false;
			}
            else
            {
                // At most one event starts per midpoint, checked in the order police, air liner,
                // air fighter.
                if (bPoliceCarEvent)
                {
                    bPoliceCarEvent = false;
                    bJustEvent = true;

                    BuildRoadEvent += MorePoliceCarSubObstacles;
                    roadLen += 60;
                    roadMidLen = roadLen + 1;
                    bJustLightObstacle = false;
                    return;
                }
                else if (bAirLineEvent)
                { 
                    bAirLineEvent = false;
                    bJustEvent = true;

                    var newPlane = Obstacle.GetObstacle(OBSTACLE_TYPE.AIR_LINE_747);
                    float startRoadNextRX = TPMath.RandomFloat(-airlineHalfRoadWidth, airlineHalfRoadWidth);

                    // The side of the road the plane starts on picks which mirror handler runs and
                    // gives the plane a random tilt of matching sign.
                    if (startRoadNextRX < 0)
                    {
                        newPlane.SprRotateTo(TPMath.RandomFloat(-25.0f, -5.0f));
                        BuildRoadEvent += AirLineLeftSubObstacles;
                    }
                    else
                    {
                        newPlane.SprRotateTo(TPMath.RandomFloat(5.0f, 25.0f));
                        BuildRoadEvent += AirLineRightSubObstacles;
                    }
                    startRoadNextRX += roadX;
                    // The plane is placed 8.5 above the road top.
                    newPlane.MoveToNoCollide(new Vector3(startRoadNextRX, roadTop + 8.5f, newPlane.GetRealPosZ()));

                    roadLen += 90;
                    roadMidLen = roadLen + 1;
                    bJustLightObstacle = false;
                    return;
                } else if(bAirFighterEvent)
                {
                    bAirFighterEvent = false;
                    bJustEvent = true;

                    var newPlane = Obstacle.GetObstacle(OBSTACLE_TYPE.AIR_FIGHTER);
                    float startRoadNextRX = roadX + TPMath.RandomFloat(-airfighterHalfRoadWidth, airfighterHalfRoadWidth);
                    newPlane.SprRotateTo(0.0f);
                    newPlane.MoveToNoCollide(new Vector3(startRoadNextRX, roadTop, newPlane.GetRealPosZ()));

                    BuildRoadEvent += AirFighterSubObstacles;
                    roadLen += 90;
                    roadMidLen = roadLen + 1;
                    bJustLightObstacle = false;
                    return;
                }
			}

			{
				// Cumulative thresholds: 0–19 slow cars, 20–29 stones, 30–49 police, 50–54 police
				// pair, 55–59 crazy cars, 60–64 cars among stones, 65–66 light unless the last
				// choice was light. Anything else falls through to a single obstacle.
				int randed = TPMath.RandomInt(100);
			
				if(randed < 20)
				{
                    Obstacle newObstacle;
                    newObstacle = Obstacle.GetObstacle(OBSTACLE_TYPE.CAUTION_STONE);
                    float startRoadX = roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth);
                    newObstacle.MoveTo(new Vector3(startRoadX, roadTop, newObstacle.GetRealPosZ()));

					BuildRoadEvent += SlowCarsSubObstacles;
					roadLen += 31;
					roadMidLen = roadLen+1;
					bJustLightObstacle = false;
					return;
				}

				if(randed < 30)
				{
					BuildRoadEvent += CautionStonesSubObstacles;
					roadLen += 25;
					roadMidLen = roadLen+1;
					bJustLightObstacle = false;
					return;
				}
			
				if(randed < 50)
				{
					var nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.DODGE_POLICE);
                    float startRoadX = roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth);
					nextBox.SprRotateTo(0.0f);
					nextBox.MoveToNoCollide(new Vector3(startRoadX, roadTop, nextBox.GetRealPosZ()));
					BuildRoadEvent += PoliceCarSubObstacles;
					roadLen += 30;
					roadMidLen = roadLen+1;
					bJustLightObstacle = false;
					return;
				}
			
				if(randed < 55)
				{
					var nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.DODGE_POLICE);
					nextBox.SprRotateTo(0.0f);
					nextBox.MoveToNoCollide(new Vector3(roadX + obstacleHalfRoadWidth, roadTop, nextBox.GetRealPosZ()));

					nextBox = Obstacle.GetObstacle(OBSTACLE_TYPE.DODGE_POLICE);
					nextBox.SprRotateTo(0.0f);
					nextBox.MoveToNoCollide(new Vector3(roadX - obstacleHalfRoadWidth, roadTop, nextBox.GetRealPosZ()));


					BuildRoadEvent += DualPoliceSubObstacles;
					roadLen += 30;
					roadMidLen = roadLen+1;
					bJustLightObstacle = false;
					return;
				}
			
				if(randed < 60)
				{
					BuildRoadEvent += MoreCrazyCarSubObstacles;
					roadLen += 21;
					roadMidLen = roadLen+1;
					bJustLightObstacle = false;
					return;
				}
			
				if(randed < 65)
				{
					BuildRoadEvent += CarsInCautionStonesSubObstacles;
					roadLen += 25;
					roadMidLen = roadLen+1;
					bJustLightObstacle = false;
					return;
				}

				if(randed < 67 && !bJustLightObstacle) // no continuous light obstacles 
				{
					BuildRoadEvent += MoreLightSubObstacles;
					roadLen += 17;
					roadMidLen = roadLen+1;
					bJustLightObstacle = true;
					return;
				}
			}
		}
		else
		{
			// Curve thresholds: 0–9, 10–19 and 20–29 pick the three car patterns, and 30–34 picks
			// light unless the last choice was light; the rest fall through.
			int randed = TPMath.RandomInt(100);

			if(randed < 10)
			{
				BuildRoadEvent += SomeCarAndLightSubObstacles;
				roadLen += 8;
				roadMidLen = roadLen+1;
				bJustLightObstacle = false;
				return;
			}

			if(randed < 20)
			{
				BuildRoadEvent += MoreCarSubObstacles;
				roadLen += 18;
				roadMidLen = roadLen+1;
				bJustLightObstacle = false;
				return;
			}
			
			if(randed < 30)
			{
				BuildRoadEvent += MoreStopCarSubObstacles;
				roadLen += 17;
				roadMidLen = roadLen+1;
				bJustLightObstacle = false;
				return;
			}
			
			if(randed < 35 && !bJustLightObstacle)
			{
				BuildRoadEvent += MoreLightSubObstacles;
				roadLen += 17;
				roadMidLen = roadLen+1;
				bJustLightObstacle = true;
				return;
			}
		}

		{
			// No pattern was chosen: a 30% chance of a light cluster unless the last choice was
			// light, otherwise one critical obstacle.
			int randed = TPMath.RandomInt(100);
			if(randed < 30 && !bJustLightObstacle)
			{
				GetLightObstaclesRandom(roadX + TPMath.RandomFloat(-obstacleHalfRoadWidth, obstacleHalfRoadWidth), TPMath.RandomInt(5) + 1);
			}
			else
			{
				GetCriticalObstacleRandom();
				bJustLightObstacle = false;
			}
		}

		// Blocks another call in this segment.
		roadMidLen = roadLen + 1;
	}

	/// <summary>
	/// Advances the segment by one board. MakeObstacle runs first so that a pattern it adds is
	/// called on this same board. NewRoadArrange runs last so it clears handlers only after they
	/// have run for the final roadLen.
	/// </summary>
	void DecRoadLen()
	{
		--roadLen;

		if(!bBackStraight && roadLen == roadMidLen)
    	{
			MakeObstacle();
    	}

		if(BuildRoadEvent != null)
		{
			BuildRoadEvent();
		}

		if(roadLen <= 0)
		{
			NewRoadArrange();
		}
	}

	/// <summary>
	/// Lays one board: shifts the centre by the slope, raises roadTop, asks for a straight or
	/// curved board depending on the slope, then counts the segment down.
	/// </summary>
	void NewRoadBoards()
	{
		roadX += roadXVec;
		roadTop += newRoadInterval;
		
		RoadBoard backBoards = RoadBoard.GetNewBoards(roadXVec == 0.0f);
		backBoards.MoveTo(new Vector3(roadX, roadTop, backBoards.GetRealPosZ()));

		DecRoadLen();
	}


	/// <summary>
	/// Adds boards until the road reaches newRoadToHolderDist above the holder. For example, from a
	/// gap of 0 it adds nine boards, since eight give only 13.6.
	/// </summary>
	void FeedNewRows(bool bStartGame)
	{
		float curY = GetRealPosY();

		while(roadTop - curY < newRoadToHolderDist)
		{
			NewRoadBoards();
		}
	}

	///////////////////////////////////////////////////////////////////////
	// Public Functions
	public void CheckScoreEvent()
	{
		// Score 0 is skipped because it divides evenly by every modulus. A score divisible by
		// several moduli arms each of those events.
		ulong tScore = PO.CurrentScoreVault.TotalScore;

		if(tScore > 0)
		{
			if(tScore % POLICE_CAR_MOD == 0)
			{
				bPoliceCarEvent = true;
			}
			
			if(tScore % AIR_LINE_MOD == 0)
			{
				bAirLineEvent = true;
			}
			
			if(tScore % AIR_FIGHTER_MOD == 0)
			{
				bAirFighterEvent = true;
			}
		}
	}

	/// <summary>
	/// Centre X of the newest board.
	/// </summary>
	public float GetRoadMidX()
    {
        return roadX;
    }

	public void SetPlayerOffset(float offset)
	{
		PlayerOffset = offset;
	}

	/// <summary>
	/// Refills road rows against the holder's pre-move Y. It then returns a target with X pinned to
	/// 0 and Y raised by the pending offset, which is used up.
	/// </summary>
	public Vector3 CameraHolderMoved()
    {
		Vector3 prePos = GetPos();

		FeedNewRows(false);

		toPos.x = 0.0f;
		toPos.y = prePos.y + PlayerOffset;
		toPos.z = prePos.z;

		PlayerOffset = 0.0f;
	
        return toPos;
    }

	////////////////////////////////////////////////////////////////
	// Interfaces
	public void StopAll()
	{
		_bMoveCamera = false;
	}
	
	public void StartMove()
	{
		_bMoveCamera = true;
	}
	
	/// <summary>
	/// Order: reset position and road state, drop handlers, build the initial rows from the reset
	/// state, then enable movement.
	/// </summary>
	public void StartNewGame()
	{
		bBackStraight = false;
		
		ResetPosition();
		
		BuildRoadEvent = null;

		FeedNewRows(true);

		StartMove();
	}

	public void ResetPosition()
	{
		MoveTo(new Vector3(0.0f, 0.0f, 0.0f));

		StartGameRoadArrange();
	}

    /////////////////////////////////////////////////////////////////////////////
    // override
    void Start()
    {
        SyncAll();
    }

	/// <summary>
	/// The camera is updated every frame after the holder has moved, even when movement is stopped.
	/// </summary>
	public void HolderUpdate()
	{
		if(_bMoveCamera)
		{
			toPos = GetPos();

			toPos = CameraHolderMoved();

			MoveTo(toPos);
		}

		PO.GameCamera.CameraUpdate();
	}

	/// <summary>
	/// Runs the holder in LateUpdate so it follows positions set during Update.
	/// </summary>
	void LateUpdate()
	{
		HolderUpdate();
	}
}
