/*
 * Drives the full game scene to check its rules: score events on totals divisible by 97, 191 and
 * 373, the obstacles those events send, rage release, restarting, crash and scoring rules per
 * obstacle kind, pooling per kind, steering and dodge car start-up. Put draws an obstacle of one
 * kind through Obstacle.GetObstacle and places it relative to the player's car; LiveOf counts live
 * obstacles of one kind. Each test begins with Game.Build or Game.Start, which clears the pools
 * and rebuilds the scene from a seed, so random layouts repeat. Time advances only through
 * Scene.Wait, Game.Until and Host.RunFrames.
 */
using UnityEngine;
using Xunit;
using PIXELOUTRUN;

public class GameRuleTests
{
    /// <summary>
    /// Places the obstacle at x and dy units ahead of the car without colliding on the way, at the
    /// depth the obstacle reports for itself. The cast throws if the kind's pool yields another
    /// class.
    /// </summary>
    static T Put<T>(OBSTACLE_TYPE type, float x, float dy) where T : Obstacle
    {
        T o = (T)Obstacle.GetObstacle(type);
        o.MoveToNoCollide(new Vector3(x, Game.Car.y + dy, o.GetRealPosZ()));
        return o;
    }

    static int LiveOf(OBSTACLE_TYPE type)
    {
        int n = 0;
        foreach (Obstacle o in Game.Live<Obstacle>())
            if (o.type == type)
                n++;
        return n;
    }

    [Fact]
    public void ScoreEventsQueueOnMultiplesOf97_191_373()
    {
        Game.Build(1);
        ScoreVault vault = PO.CurrentScoreVault;
        // Each total is reached by one IncScore from one below it. Expected flags: 96 none; 97
        // gives 1; 191 gives 2; 373 gives 4; 97 × 191 = 18527 is a multiple of both, giving 1 | 2
        // = 3; the product of all three gives 7.
        ulong[] totals = { 96, 97, 191, 373, 97 * 191, 97 * 191 * 373 };
        ulong[] bits = { 0, 1, 2, 4, 3, 7 };
        for (int i = 0; i < totals.Length; i++)
        {
            // Events are cleared every round so the flags seen come only from that one step.
            vault.Events = new TPBitFlag64(0);
            vault.TotalScore = totals[i] - 1;
            PO.Title.IncScore();
            Assert.Equal(totals[i], vault.TotalScore);
            Assert.Equal(bits[i], vault.Events.bits);
        }
        vault.Events = new TPBitFlag64(0);
        vault.TotalScore = 0;
        // Zero is a multiple of all three numbers, so this pins that a zero total raises no event.
        PO.GameCameraHolder.CheckScoreEvent();
        Assert.Equal(0UL, vault.Events.bits);
    }

    [Fact]
    public void PoliceEventSendsAPackOfPoliceCars()
    {
        Game.Build(1);
        // Flag 1 is the bit the 97 case raises above; setting it directly queues that event for
        // the coming run.
        PO.CurrentScoreVault.Events[1] = true;
        // The title is left for a second before starting, as Game.Start also does.
        Scene.Wait(1f);
        PO.Title.StartGame();
        Assert.True(Game.Until(() => LiveOf(OBSTACLE_TYPE.DODGE_POLICE) >= 3, 4f));
        // The flag is cleared once the police cars have been sent.
        Assert.False(PO.CurrentScoreVault.Events[1]);
    }

    [Fact]
    public void AirLinerLandsAheadPassesAndFadesOut()
    {
        Game.Build(12);
        // Flag 4 is the bit the 373 case raises.
        PO.CurrentScoreVault.Events[4] = true;
        Scene.Wait(1f);
        PO.Title.StartGame();
        Assert.True(Game.Until(() => Game.First<AirLine>(OBSTACLE_TYPE.AIR_LINE_747) != null, 1f));
        AirLine plane = Game.First<AirLine>(OBSTACLE_TYPE.AIR_LINE_747);
        Assert.False(PO.CurrentScoreVault.Events[4]);
        // The plane appears more than 20 units ahead of the car and within the road's half width
        // either side of the centre.
        Assert.True(plane.transform.position.y > Game.Car.y + 20f);
        Assert.InRange(plane.transform.position.x, -GameCameraHolderControl.airlineHalfRoadWidth, GameCameraHolderControl.airlineHalfRoadWidth);

        Assert.True(Game.Until(() => plane.EngineSound != null, 1f));
        // Clip numbers are only compared: one clip 16 source plays with the engine, clip 15 starts
        // later, the engine volume falls below half, and clip 16 stops before the plane is
        // recycled.
        Assert.Equal(1, Game.Playing(16));
        Assert.True(Game.Until(() => Game.Playing(15) > 0, 10f));
        Assert.True(Game.Until(() => plane.EngineSound.volume < 0.5f, 10f));
        // The plane's collider is a trigger, and the car is still alive once the plane has passed.
        Assert.True(plane.thisCollider2D.isTrigger);
        Assert.True(Game.Until(() => Game.Playing(16) == 0, 2f));
        // A looping source started before the plane is recycled must still be playing afterwards,
        // so recycling the plane does not stop this unrelated sound.
        AudioSource next = TPBase.SoundObject.PlayOne(20, true);
        Assert.True(Game.Until(() => plane.bRecycled, 3f));
        Assert.True(next.isPlaying);
        Assert.Null(plane.EngineSound);
        Assert.False(PO.Player.bDie);
    }

    [Fact]
    public void RageIsCappedAndReleasedOnlyWhenFullAtGridLine()
    {
        Game.Build(1);
        TitleControl title = PO.Title;
        // One short of full, so starting the run must not release rage.
        title.IncRage(title.RageBar.RageTotal - 1);
        Scene.Wait(1f);
        title.StartGame();
        Scene.Wait(1f);
        Assert.False(title.bReleaseRage);

        // Adding dieRage would go past full; the bar caps at RageTotal.
        title.IncRage(Player.dieRage);
        Assert.Equal(title.RageBar.RageTotal, title.RageBar.Rage);
        // Even when full, rage is not released half a second into the run; release only follows
        // the next StartGame, within a second, and empties the bar.
        Scene.Wait(0.5f);
        Assert.False(title.bReleaseRage);

        title.StartGame();
        Assert.True(Game.Until(() => title.bReleaseRage, 1f));
        Assert.Equal(0, title.RageBar.Rage);
        // Refilling and calling CheckRage while a blade is out leaves exactly one blade, and the
        // bar stays full.
        title.RageBar.Rage = title.RageBar.RageTotal;
        title.CheckRage();
        Host.RunFrames(1);
        Assert.Single(Game.Live<LaserBlade>());
        Assert.Equal(title.RageBar.RageTotal, title.RageBar.Rage);
    }

    [Fact]
    public void SecondRunStartsCleanAndKeepsBestScore()
    {
        // The seed 2 run ends within five seconds and leaves a best score above zero.
        Game.Start(2);
        Assert.True(Game.Until(() => !PO.Title.bPlaying, 5f));
        long best = PO.CurrentScoreVault.BestScore;
        Assert.True(best > 0);

        PO.Title.StartGame();
        Assert.Equal(0L, PO.Title.Score);
        Assert.True(PO.Title.bPlaying && PO.Player.active && PO.Grids.active);
        Assert.True(Game.Car.x == 0f && Game.Car.y == 0f);
        Assert.Empty(Game.Live<Obstacle>());
        foreach (RoadBoard b in Game.Live<RoadBoard>())
            Assert.True(b.transform.position.y > PO.Grids.transform.position.y);
        Assert.Equal(1, Game.Playing(6));

        Scene.Wait(1f);
        Assert.True(Game.Car.y > 5f);
        Assert.False(PO.Player.bDie);
        // Raising the best by 1000 checks that a run ending below the best leaves it unchanged.
        PO.CurrentScoreVault.BestScore = best + 1000;
        Assert.True(Game.Until(() => !PO.Title.bPlaying, 10f));
        Assert.Equal(best + 1000, PO.CurrentScoreVault.BestScore);
        // Each started run adds one to TotalPlayingTimes, so two runs give 2.
        Assert.Equal(2UL, PO.CurrentScoreVault.TotalPlayingTimes);
    }

    [Fact]
    public void CrashesOnlyOnLiveCarsStonesAndEdges()
    {
        Game.Start(1);
        Scene.Wait(0.6f);
        // Obstacles placed 4 units ahead at x 0 lie in the car's path and are reached within the
        // half-second waits.
        DodgeCar wreck = Put<DodgeCar>(DodgeCar.TypeBase, 0f, 4f);
        // A car already marked dead is harmless to drive into.
        wreck.bDie = true;
        Scene.Wait(0.5f);
        Assert.False(PO.Player.bDie);

        // While rage is being released, a live dodge car does not kill either.
        PO.Title.bReleaseRage = true;
        Put<DodgeCar>(DodgeCar.TypeBase + 1, 0f, 4f);
        Scene.Wait(0.5f);
        Assert.False(PO.Player.bDie);
        PO.Title.bReleaseRage = false;

        Put<CriticalObstacle>(OBSTACLE_TYPE.CAUTION_STONE, 0f, 4f);
        // The stone kills: the player's collider turns into a trigger and rage gains dieRage.
        Assert.True(Game.Until(() => PO.Player.bDie, 0.5f));
        Assert.True(PO.Player.thisCollider2D.isTrigger);
        Assert.Equal(Player.dieRage, PO.Title.RageBar.Rage);
        Assert.True(Game.Until(() => !PO.Title.bPlaying, 1f));

        PO.Title.StartGame();
        // A new run clears bDie, the trigger flag and the spin left from the crash.
        Assert.False(PO.Player.bDie || PO.Player.thisCollider2D.isTrigger);
        Assert.Equal(0f, PO.Player.thisRigidbody2D.angularVelocity);
        Scene.Wait(0.6f);
        Put<DodgeCar>(DodgeCar.TypeBase + 2, 0f, 4f);
        Assert.True(Game.Until(() => PO.Player.bDie, 0.5f));
        // Crashing into a live car kills without turning the collider into a trigger, unlike the
        // stone; rage from both deaths adds up to 2 × dieRage.
        Assert.False(PO.Player.thisCollider2D.isTrigger);
        Assert.Equal(2 * Player.dieRage, PO.Title.RageBar.Rage);
    }

    [Fact]
    public void LightObstacleScoresOnceAndPassesTheHitOn()
    {
        Game.Start(1);
        Scene.Wait(0.6f);
        LightObstacle duck = Put<LightObstacle>(OBSTACLE_TYPE.DUCK, 0f, 3f);
        Assert.True(Game.Until(() => duck.bHitPlayer, 0.5f));
        Assert.Equal(1L, PO.Title.Score);
        Assert.Equal(1, PO.Title.RageBar.Rage);
        // The hit duck is knocked away with a velocity.
        Assert.True(duck.thisRigidbody2D.velocity.sqrMagnitude > 0f);

        // Stopping the duck and setting it back in the path checks that a second contact scores
        // nothing.
        duck.thisRigidbody2D.velocity = Vector2.zero;
        duck.MoveToNoCollide(Game.Car + new Vector3(0f, 3f, 0f));
        Scene.Wait(0.4f);
        Assert.Equal(1L, PO.Title.Score);

        // Three ducks 6 and 12 ahead: one to be struck by the first duck, one sharing its spot
        // with a wood box, and one sharing its spot with a dodge car set moving.
        LightObstacle hitByDuck = Put<LightObstacle>(OBSTACLE_TYPE.DUCK, 3f, 6f);
        LightObstacle hitByBox = Put<LightObstacle>(OBSTACLE_TYPE.DUCK, -3f, 6f);
        Put<LightObstacle>(OBSTACLE_TYPE.BOX_WOOD, -3f, 6f);
        Put<DodgeCar>(DodgeCar.TypeBase, 3f, 12f).SetStartSpeed();
        LightObstacle hitByCar = Put<LightObstacle>(OBSTACLE_TYPE.DUCK, 3f, 12f);
        // Moving the already-hit duck onto the first of them lets a short wait pass the hit on.
        duck.MoveToNoCollide(hitByDuck.transform.position);
        Scene.Wait(0.04f);
        Assert.True(hitByDuck.bHitPlayer);
        // Only contact with the already-hit duck passes the hit on, adding one point and one rage;
        // the box and the car do not, though the car still sets its duck moving.
        Assert.False(hitByBox.bHitPlayer || hitByCar.bHitPlayer);
        Assert.Equal(2L, PO.Title.Score);
        Assert.Equal(2, PO.Title.RageBar.Rage);
        Assert.True(hitByCar.thisRigidbody2D.velocity.sqrMagnitude > 0f);
    }

    [Fact]
    public void CriticalObstacleScoresOncePassedAndRetiresUnlessKeptAlive()
    {
        Game.Start(1);
        Scene.Wait(0.6f);
        // Two stones 2.5 units either side of the centre, so the car passes between them.
        Obstacle stone = Put<CriticalObstacle>(OBSTACLE_TYPE.CAUTION_STONE, 2.5f, 4f);
        Obstacle kept = Put<CriticalObstacle>(OBSTACLE_TYPE.CAUTION_STONE, -2.5f, 4f);
        kept.bKeepAliveOutCamera = true;
        // Both stones score once passed, so the score reaches 2, and the distance behind the car
        // exceeds scoreFromPlayerYDist.
        Assert.True(Game.Until(() => PO.Title.Score == 2, 1f));
        Assert.True(Game.Car.y - stone.transform.position.y > Obstacle.scoreFromPlayerYDist);

        Assert.True(Game.Until(() => stone.bRecycled, 1f));
        // A stone is recycled once its height above the camera holder drops to about
        // deadFromHolderYDist, allowing half a unit for the step between checks.
        Assert.True(stone.transform.position.y - Game.Holder <= Obstacle.deadFromHolderYDist + 0.5f);
        Scene.Wait(0.5f);
        // The kept stone survives out of view and is not scored a second time.
        Assert.False(kept.bRecycled);
        Assert.Equal(2L, PO.Title.Score);
    }

    [Fact]
    public void ObstaclesAndBoardsArePooledPerKindAndReset()
    {
        Game.Build(1);
        Obstacle duck = Obstacle.GetObstacle(OBSTACLE_TYPE.DUCK);
        duck.bHitPlayer = duck.bDie = true;
        duck.Recycle();
        Assert.True(duck.bRecycled && !duck.gameObject.activeSelf);
        // Pools are per kind: a box request does not return the recycled duck, a duck request does
        // with its flags reset, and the next duck request makes a new one because that pool is
        // empty again.
        Assert.NotSame(duck, Obstacle.GetObstacle(OBSTACLE_TYPE.BOX_WOOD));
        Assert.Same(duck, Obstacle.GetObstacle(OBSTACLE_TYPE.DUCK));
        Assert.True(duck.gameObject.activeSelf && !duck.bRecycled && !duck.bHitPlayer && !duck.bDie);
        Assert.NotSame(duck, Obstacle.GetObstacle(OBSTACLE_TYPE.DUCK));

        DodgeCar car = Put<DodgeCar>(DodgeCar.TypeBase, 4f, 10f);
        // DieRandomDir turns the collider into a trigger, and SetStartSpeed starts one clip 9
        // source.
        car.DieRandomDir();
        car.SetStartSpeed();
        Assert.True(car.thisCollider2D.isTrigger);
        Assert.Equal(1, Game.Playing(9));
        // Recycling drops and stops that engine sound; reusing the car clears death, the trigger
        // and both velocities.
        car.Recycle();
        Assert.Null(car.EngineSound);
        Assert.Equal(0, Game.Playing(9));
        Assert.Same(car, Obstacle.GetObstacle(DodgeCar.TypeBase));
        Assert.False(car.bDie || car.thisCollider2D.isTrigger);
        Assert.Equal(0f, car.thisRigidbody2D.velocity.sqrMagnitude);
        Assert.Equal(0f, car.thisRigidbody2D.angularVelocity);

        // Boards with the grid line and plain boards pool separately, and a reused line board
        // keeps bLine.
        RoadBoard line = RoadBoard.GetNewBoards(true);
        line.Recycle();
        Assert.NotSame(line, RoadBoard.GetNewBoards(false));
        Assert.Same(line, RoadBoard.GetNewBoards(true));
        Assert.True(line.bLine);
    }

    [Fact]
    public void SteeringWaitsForGridLineAndTouchBeatsTilt()
    {
        Game.Start(1);
        // Tilt is applied from the start, but steering stays off until the car reaches the grid
        // line, so car and camera stay straight.
        Scene.Tilt(30f);
        Scene.Wait(0.3f);
        Assert.False(PO.Player.bControlPlayer);
        Assert.Equal(0f, Game.Angle(PO.Player));
        Assert.Equal(0f, Game.Angle(PO.GameCamera));

        // Control switches on within half a second, with the car at or past the grid line's
        // height.
        Assert.True(Game.Until(() => PO.Player.bControlPlayer, 0.5f));
        Assert.True(Game.Car.y >= PO.Grids.transform.position.y);
        Scene.Wait(0.3f);
        // A positive tilt gives a negative z angle, which TiltSteersPastGridLine shows moves the
        // car right.
        Assert.True(Game.Angle(PO.Player) < -10f);

        // A touch at x 60 on the 960-wide screen is in the left half and turns the car the other
        // way despite the tilt; releasing it hands steering back to tilt.
        Scene.Touch(60f, 320f);
        Scene.Wait(0.4f);
        Assert.True(Game.Angle(PO.Player) > 10f);
        Scene.Untouch();
        Scene.Wait(0.4f);
        Assert.True(Game.Angle(PO.Player) < -10f);

        // A restart switches control off again and straightens the car.
        PO.Title.StartGame();
        Scene.Wait(0.1f);
        Assert.False(PO.Player.bControlPlayer);
        Assert.Equal(0f, Game.Angle(PO.Player));
    }

    [Fact]
    public void DodgeCarsStartByModeWhenPlayerIsNear()
    {
        Game.Start(1);
        Scene.Wait(0.6f);
        DodgeCar parked = Put<DodgeCar>(DodgeCar.TypeBase, -3f, 14f);
        DodgeCar runner = Put<DodgeCar>(DodgeCar.TypeBase + 1, 3f, 14f);
        parked.MoveMode = DodgeCar.MODE.STOP;
        runner.MoveMode = DodgeCar.MODE.MAX_SPEED;
        // At 14 units ahead neither car moves yet.
        Scene.Wait(0.2f);
        Assert.Equal(0f, runner.thisRigidbody2D.velocity.sqrMagnitude);

        Assert.True(Game.Until(() => runner.thisRigidbody2D.velocity.y > 0f, 1f));
        // The runner starts only once the car is within 8 units, and it gets an engine sound when
        // it does.
        Assert.True(runner.transform.position.y - Game.Car.y <= 8f);
        Assert.NotNull(runner.EngineSound);
        Scene.Wait(0.5f);
        // The stopped car stays still and silent.
        Assert.Equal(0f, parked.thisRigidbody2D.velocity.sqrMagnitude);
        Assert.Null(parked.EngineSound);

        parked.Recycle();
        // Taking the same kind again returns the same recycled car, and a mode set after that is
        // honoured.
        Assert.Same(parked, Put<DodgeCar>(DodgeCar.TypeBase, -3f, 14f));
        parked.MoveMode = DodgeCar.MODE.MAX_SPEED;
        Assert.True(Game.Until(() => parked.thisRigidbody2D.velocity.y > 0f, 1.5f));
    }
}
