/*
 * Game collects the helpers the game tests share: rebuilding the scene from a seed, starting a
 * run, stepping frames until a condition holds, finding live pooled objects, counting playing
 * clips by number, and reading the car, speed, angles and camera holder. GameTests plays whole
 * runs through them and checks the title idle state, road feeding, speed and trails, tilt and
 * touch steering, scoring and return of obstacles, police, hits, crashes, the air fighter event,
 * the laser blade and road cleanup. Objects count as live only when active in the hierarchy and
 * not marked recycled, so pooled objects waiting for reuse are left out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using PIXELOUTRUN;

static class Game
{
    /// <summary>
    /// Pools are cleared and the host reset before the scene is built, so pooled objects from an
    /// earlier test are not handed out again; tilt settings go back to neutral, and the random
    /// generator is seeded before Scene.Build so the same seed gives the same layout.
    /// </summary>
    public static void Build(int seed)
    {
        TPObjectVault.ClearVaultData();
        Host.Reset();
        PO.CurrentScoreVault = new ScoreVault();
        TPBase.bInvertTilt = false;
        TPBase.AngleCalibrate = 0f;
        UnityEngine.Random.seed = seed;
        Scene.Build();
    }

    /// <summary>
    /// Leaves the title running for a second before starting the run.
    /// </summary>
    public static void Start(int seed)
    {
        Build(seed);
        Scene.Wait(1f);
        PO.Title.StartGame();
    }

    /// <summary>
    /// Steps one frame at a time for up to seconds / Host.FrameStep frames, rounded, and stops
    /// early once done holds; with a 0.02 s step, 0.5 s allows 25 frames. done is called once more
    /// after the loop for the result, so a condition with side effects must tolerate an extra call.
    /// </summary>
    public static bool Until(Func<bool> done, float seconds)
    {
        for (int i = Mathf.RoundToInt(seconds / Host.FrameStep); i > 0 && !done(); i--)
            Host.RunFrames(1);
        return done();
    }

    public static List<T> Live<T>() where T : TPObjectSuper
    {
        List<T> list = new List<T>();
        foreach (T o in UnityEngine.Object.FindObjectsOfType(typeof(T)))
            if (o.gameObject.activeInHierarchy && !o.bRecycled)
                list.Add(o);
        return list;
    }

    public static T First<T>(OBSTACLE_TYPE type) where T : Obstacle
    {
        foreach (T o in Live<T>())
            if (o.type == type)
                return o;
        return null;
    }

    /// <summary>
    /// Counts playing sources under the sound object whose clip is named snd followed by the
    /// number, so a clip played on two sources counts twice.
    /// </summary>
    public static int Playing(int clip)
    {
        int n = 0;
        foreach (AudioSource s in TPBase.SoundObject.GetComponentsInChildren<AudioSource>())
            if (s.isPlaying && s.clip != null && s.clip.name == "snd" + clip)
                n++;
        return n;
    }

    /// <summary>
    /// Matches by prefix, so a name that only starts with the given text still counts.
    /// </summary>
    public static int Named(string name)
    {
        int n = 0;
        foreach (TPObjectSuper o in Live<TPObjectSuper>())
            if (o.name.StartsWith(name))
                n++;
        return n;
    }

    /// <summary>
    /// Tests compare the trimmed z angle against negative bounds, so it is read as a signed angle:
    /// negative for turns the tilt tests show go right.
    /// </summary>
    public static float Angle(Component c)
    {
        return TPMath.TrimAngle(c.transform.eulerAngles.z);
    }

    public static Vector3 Car { get { return PO.Player.transform.position; } }
    public static float Speed { get { return PO.Player.thisRigidbody2D.velocity.magnitude; } }
    /// <summary>
    /// Height of the camera holder, which the road and obstacle distances are measured from.
    /// </summary>
    public static float Holder { get { return PO.GameCameraHolder.transform.position.y; } }
}

public class GameTests
{
    [Fact]
    public void TitleIdlesAtStartLine()
    {
        Game.Build(1);
        Scene.Wait(2f);
        Assert.True(Game.Car.x == 0f && Game.Car.y == 0f);
        Assert.True(PO.Player.thisRigidbody2D.isKinematic);
        Assert.False(PO.Title.bPlaying);
        Assert.False(PO.GameCameraHolder.bMoveCamera);
        Assert.Empty(Game.Live<RoadBoard>());
        // The camera sits at its title height while idling.
        Assert.Equal(GameCameraControl.titlePosY, PO.GameCamera.transform.localPosition.y);
        Assert.Null(PO.Player.EngineSound);
    }

    [Fact]
    public void NewRunFeedsRoadAndFollowsCar()
    {
        Game.Start(1);
        Scene.Wait(2f);
        Assert.True(Game.Car.y > 20f);
        // The camera holder tracks the car's height within half a unit.
        Assert.InRange(Game.Holder - Game.Car.y, -0.5f, 0.5f);
        // Starting below any board makes the first Max take the highest one.
        float top = float.MinValue;
        foreach (RoadBoard b in Game.Live<RoadBoard>())
            top = Math.Max(top, b.transform.position.y);
        // The farthest board lies about newRoadToHolderDist ahead of the holder, within 2 units,
        // so the road keeps being fed as the holder advances.
        Assert.InRange(top - Game.Holder, GameCameraHolderControl.newRoadToHolderDist - 2f, GameCameraHolderControl.newRoadToHolderDist + 2f);
        Assert.Equal(GameCameraControl.gamePosY, PO.GameCamera.transform.localPosition.y, 3);
        Assert.True(PO.Player.EngineSound.isPlaying && PO.Player.EngineSound.loop);
        Assert.Equal(1, Game.Playing(6));
    }

    [Fact]
    public void SpeedCapsAndHardTurnsEmitTrails()
    {
        Game.Start(1);
        Scene.Wait(0.2f);
        Assert.InRange(Game.Speed, 1f, 10f);
        // Pitch at this low early speed, kept to compare after the car reaches top speed.
        float pitch = PO.Player.EngineSound.pitch;
        Assert.False(PO.Player.Trails.Trails[0].IsAlive());

        Scene.Wait(0.4f);
        // A hard tilt after steering has switched on turns sharply enough to start the trails and
        // a clip 11 sound.
        Scene.Tilt(60f);
        Scene.Wait(0.2f);
        Assert.True(PO.Player.Trails.bEmit);
        Assert.True(PO.Player.Trails.Trails[0].IsAlive());
        Assert.True(Game.Playing(11) > 0);

        Scene.Tilt(0f);
        Scene.Wait(1.5f);
        // With the tilt back at zero for 1.5 s, speed matches MaxSpeed to two decimals, the trails
        // stop and the engine pitch has risen by more than 0.5.
        Assert.Equal(PO.Player.MaxSpeed, Game.Speed, 2);
        Assert.False(PO.Player.Trails.bEmit);
        Assert.True(PO.Player.EngineSound.pitch > pitch + 0.5f);
        Assert.False(PO.Player.bDie);
    }

    [Fact]
    public void TiltSteersPastGridLine()
    {
        Game.Start(1);
        // By 0.8 s the car is past the grid line and steering works.
        Scene.Wait(0.8f);
        Scene.Tilt(30f);
        Scene.Wait(0.5f);
        Assert.True(Game.Angle(PO.Player) < -10f);
        Assert.True(PO.Player.thisRigidbody2D.velocity.x > 0f && Game.Car.x > 0f);
        // The camera banks the same way as the car.
        Assert.True(Game.Angle(PO.GameCamera) < 0f);

        Scene.Tilt(-30f);
        Scene.Wait(0.5f);
        Assert.True(Game.Angle(PO.Player) > 10f);
        Assert.True(PO.Player.thisRigidbody2D.velocity.x < 0f);
        Assert.False(PO.Player.bDie);
    }

    [Fact]
    public void TouchHalvesSteer()
    {
        Game.Start(1);
        Scene.Wait(0.8f);
        // x 900 on the 960-wide screen is in the right half and turns right; x 60 below is in the
        // left half and turns left.
        Scene.Touch(900f, 320f);
        Scene.Wait(0.3f);
        Assert.True(Game.Angle(PO.Player) < -10f);
        Assert.True(PO.Player.thisRigidbody2D.velocity.x > 0f);

        Scene.Touch(60f, 320f);
        Scene.Wait(0.5f);
        Assert.True(Game.Angle(PO.Player) > 10f);
        Assert.True(PO.Player.thisRigidbody2D.velocity.x < 0f);
    }

    [Fact]
    public void ObstaclesAheadScoreWhenPassedAndComeBack()
    {
        Game.Start(5);
        Assert.True(Game.Until(() => Game.Live<Obstacle>().Count > 0, 2f));
        Obstacle first = Game.Live<Obstacle>()[0];
        // The first obstacle appears more than 10 units ahead of the car.
        Assert.True(first.transform.position.y > Game.Car.y + 10f);

        Assert.True(Game.Until(() => PO.Title.Score > 0, 3f));
        Assert.True(Game.Car.y - first.transform.position.y > Obstacle.scoreFromPlayerYDist);
        // The run's first point also adds one to the vault's lifetime TotalScore.
        Assert.Equal(1UL, PO.CurrentScoreVault.TotalScore);

        // Once passed, the obstacle is recycled and inactive, then comes back from the pool more
        // than 10 units ahead.
        Assert.True(Game.Until(() => first.bRecycled, 2f));
        Assert.False(first.gameObject.activeSelf);
        Assert.True(Game.Until(() => !first.bRecycled, 3f));
        Assert.True(first.transform.position.y > Game.Car.y + 10f);
    }

    [Fact]
    public void PoliceChasesWithSirenThatStops()
    {
        Game.Start(5);
        Assert.True(Game.Until(() => Game.First<PoliceCar>(OBSTACLE_TYPE.DODGE_POLICE) != null, 2f));
        PoliceCar police = Game.First<PoliceCar>(OBSTACLE_TYPE.DODGE_POLICE);
        // No clip 12 source plays before the police car moves.
        Assert.Equal(0, Game.Playing(12));

        // Once it moves, clip 12 and clip 9 each play on exactly one source.
        Assert.True(Game.Until(() => police.thisRigidbody2D.velocity.y > 0f, 3f));
        Assert.Equal(1, Game.Playing(12));
        Assert.Equal(1, Game.Playing(9));

        // It turns to a positive angle while the player's car is to its left, steering towards the
        // car.
        Assert.True(Game.Until(() => Game.Angle(police) > 10f, 2f));
        Assert.True(Game.Car.x < police.transform.position.x);

        // Both clips stop when the police car is recycled.
        Assert.True(Game.Until(() => police.bRecycled, 2f));
        Assert.Equal(0, Game.Playing(12));
        Assert.Equal(0, Game.Playing(9));
    }

    [Fact]
    public void HittingLightObstacleScoresAddsRageAndCracks()
    {
        Game.Start(1);
        Assert.True(Game.Until(() => PO.Title.Score > 0, 4f));
        Assert.Equal(1, PO.Title.RageBar.Rage);
        CrackObstacle box = null;
        // Picks the CrackObstacle the car has hit; the next assert requires it to be a wood box.
        foreach (CrackObstacle o in UnityEngine.Object.FindObjectsOfType(typeof(CrackObstacle)))
            if (o.bHitPlayer)
                box = o;
        Assert.Equal(OBSTACLE_TYPE.BOX_WOOD, box.type);
        // One source each for clips 7 and 17, and one object of each effect, counted by name
        // prefix.
        Assert.Equal(1, Game.Playing(7));
        Assert.Equal(1, Game.Playing(17));
        Assert.Equal(1, Game.Named("WoodCrack"));
        Assert.Equal(1, Game.Named("HitSpark"));
        Assert.Equal(1, Game.Named("OneSmoke"));
        // 0.04 s later the box has been recycled.
        Scene.Wait(0.04f);
        Assert.True(box.bRecycled);
        Assert.False(PO.Player.bDie);
    }

    [Fact]
    public void CrashEndsRunAndKeepsBestScore()
    {
        Game.Start(2);
        Assert.True(Game.Until(() => PO.Player.bDie, 4f));
        Assert.Equal(1L, PO.Title.Score);
        Assert.Equal(Player.dieRage, PO.Title.RageBar.Rage);
        // At the moment of death the run is still marked playing; it ends within the next second.
        Assert.True(PO.Title.bPlaying);
        // A crash sets the car spinning at 600 degrees per second or more in either direction.
        Assert.True(Math.Abs(PO.Player.thisRigidbody2D.angularVelocity) >= 600f);

        Assert.True(Game.Until(() => !PO.Title.bPlaying, 1f));
        Assert.True(PO.Title.Score >= 1L);
        // In the fresh vault made by Game.Build, the run's score becomes the best.
        Assert.Equal(PO.Title.Score, PO.CurrentScoreVault.BestScore);
        Assert.Equal(1UL, PO.CurrentScoreVault.TotalPlayingTimes);
        Assert.False(PO.Player.active);
        // The car is reset to the start line once the run ends.
        Assert.True(Game.Car.x == 0f && Game.Car.y == 0f);
        Assert.False(PO.GameCameraHolder.bMoveCamera);
        Assert.Null(PO.Player.EngineSound);
    }

    [Fact]
    public void ScoreEventBringsAirFighter()
    {
        Game.Build(5);
        // One below AIR_FIGHTER_MOD, so the first point of the run lands on the multiple and
        // raises flag 2.
        PO.CurrentScoreVault.TotalScore = GameCameraHolderControl.AIR_FIGHTER_MOD - 1;
        Scene.Wait(1f);
        PO.Title.StartGame();
        Assert.True(Game.Until(() => PO.Title.Score > 0, 3f));
        Assert.True(PO.CurrentScoreVault.Events[2]);
        // The fighter is not sent at the moment the flag is raised.
        Assert.Null(Game.First<AirFighter>(OBSTACLE_TYPE.AIR_FIGHTER));

        Assert.True(Game.Until(() => Game.First<AirFighter>(OBSTACLE_TYPE.AIR_FIGHTER) != null, 6f));
        Assert.False(PO.CurrentScoreVault.Events[2]);
        AirFighter plane = Game.First<AirFighter>(OBSTACLE_TYPE.AIR_FIGHTER);
        Assert.True(plane.transform.position.y > Game.Car.y + 10f);
        Assert.True(Game.Until(() => plane.EngineSound != null, 3f));
        Assert.Equal(1, Game.Playing(14));
        Assert.True(Game.Until(() => Game.Playing(15) > 0, 5f));
        // By the time clip 15 plays the fighter has passed behind the car, lined up with its x to
        // one decimal.
        Assert.True(plane.transform.position.y < Game.Car.y);
        Assert.Equal(Game.Car.x, plane.transform.position.x, 1);
        Assert.True(Game.Until(() => Game.Playing(14) == 0, 10f));
    }

    [Fact]
    public void FullRageReleasesLaserBladeForTwentySeconds()
    {
        Game.Build(13);
        // Rage is full before the run starts, so release comes right after StartGame.
        PO.Title.RageBar.Rage = PO.Title.RageBar.RageTotal;
        Scene.Wait(1f);
        PO.Title.StartGame();
        Assert.True(Game.Until(() => PO.Title.bReleaseRage, 1f));
        // Release time, kept to measure the blade's life.
        float released = Time.time;
        Assert.Equal(0, PO.Title.RageBar.Rage);
        // One frame lets the blade appear.
        Host.RunFrames(1);
        LaserBlade blade = Game.Live<LaserBlade>()[0];
        Assert.Equal(1, Game.Playing((int)SoundList.ID.SND_RAGE));

        // Hit icons and fire effects may come and go between frames, so each is latched once seen;
        // waiting ends when a car has been hit and both have appeared.
        bool icon = false, fire = false;
        Assert.True(Game.Until(() => {
            icon |= Game.Live<HitIcon>().Count > 0;
            fire |= Game.Live<FireParticle>().Count > 0;
            return PO.Title.HitCars > 0 && icon && fire;
        }, 10f));
        // The blade is centred on the car.
        Assert.Equal(Game.Car.x, blade.transform.position.x, 2);
        Assert.Equal(Game.Car.y, blade.transform.position.y, 2);

        Assert.True(Game.Until(() => !PO.Title.bReleaseRage, LaserBlade.life));
        // Release ends LaserBlade.life seconds after it began, within 0.1 s.
        Assert.InRange(Time.time - released, LaserBlade.life - 0.1f, LaserBlade.life + 0.1f);
        Assert.Empty(Game.Live<LaserBlade>());
        Assert.False(PO.Player.bDie);
        Assert.Equal(0, Game.Playing((int)SoundList.ID.SND_RAGE));
    }

    [Fact]
    public void BoardsAndGridLineRetireBehindHolderShadowFollows()
    {
        Game.Start(1);
        Transform shadow = PO.Player.GetComponentsInChildren<Shadow>()[0].transform;
        int most = 0;
        // Over 250 frames, the count of live boards and their distance from the holder are checked
        // every frame.
        for (int f = 0; f < 250; f++)
        {
            Host.RunFrames(1);
            List<RoadBoard> boards = Game.Live<RoadBoard>();
            most = Math.Max(most, boards.Count);
            foreach (RoadBoard b in boards)
                Assert.True(b.transform.position.y - Game.Holder > RoadBoard.deadFromHolderYDist - 0.5f);
            // The grid line is deactivated once the car is more than 7 units past it.
            if (Game.Car.y - PO.Grids.transform.position.y > 7f)
                Assert.False(PO.Grids.active);
        }
        // The highest number of boards live in any one frame lies between 9 and 15.
        Assert.InRange(most, 9, 15);
        Assert.False(PO.Player.bDie);
        // The shadow stays offset by +0.1 in x and -0.1 in y from the car.
        Assert.Equal(Game.Car.x + 0.1f, shadow.position.x, 3);
        Assert.Equal(Game.Car.y - 0.1f, shadow.position.y, 3);
    }
}
