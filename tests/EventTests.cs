/*
 * Drives three in-game events through runs: the mine field with its fog, the pirate ship and the
 * falling starfish reward. Each event is checked by counting the objects it spawns and by timing
 * movement frame by frame. The tests start from GameTest's Launch and StartRun, then set
 * Game.MovedDistance to 30, 100 or 200 so the next frame brings the event the checks expect there.
 * They end an event early by clearing its objects with DestroyAll.
 */
using System.Collections.Generic;
using System.Linq;
using Com.ZenveTro.MMMFinger;
using UnityEngine;
using Xunit;

public class EventTests : GameTest
{
    /// <summary>
    /// Counts distinct mine rows by rounding each mine's y over 6.5, the spacing this count
    /// assumes; mines at y 0, 6.4 and 13.1 round to rows 0, 1 and 2, giving 3.
    /// </summary>
    static int MineRows() => All<IndvMineBehaviour>().Select(m => Mathf.RoundToInt(m.transform.position.y / 6.5f)).Distinct().Count();

    [Fact]
    public void TheMineFieldComesWithFogPausesSpawningAndGrowsFrom8To12Rows()
    {
        Launch();
        StartRun();
        Game.MovedDistance = 30f;
        Run(Frame);
        FogBehaviour fog = MinesSpawning.Instance.theFogController;
        Assert.True(fog.theFog.activeSelf);
        Assert.Equal(8, MineRows());
        int obstacles = Obstacles();
        // The obstacle count must not change over two seconds, so enemy and collectible spawning
        // waits while the mines are out.
        Run(2f);
        Assert.Equal(obstacles, Obstacles());
        Assert.Equal(0f, fog.transform.position.y, 0);

        // Removing every mine should end the field, which eventFin shows after two frames.
        DestroyAll<IndvMineBehaviour>();
        Run(2 * Frame);
        Assert.True(fog.eventFin);
        float end = Game.MovedDistance;

        // Spawning resumes, and the ship comes a whole interval after the mines end.
        bool spawned = false;
        // Steps at most 1200 frames, 20 seconds, until the ship shows, clearing enemies each
        // frame; spawned records whether any new obstacle appeared on the way.
        for (int i = 0; i < 1200 && !PirateShipBehaviour.Instance.gameObject.activeSelf; i++)
        {
            spawned |= Obstacles() > obstacles;
            DestroyAll<EnemyAnimationController>();
            Run(Frame);
        }
        Assert.True(spawned);
        // The distance between the end of the mines and the ship must be miniEventInterval, with
        // 0.2 of slack for the frame it lands in.
        Assert.InRange(Game.MovedDistance - end, Game.miniEventInterval, Game.miniEventInterval + 0.2f);
        Assert.False(fog.theFog.activeSelf);

        // A second mine field, started directly, has 12 rows: four more than the first.
        MinesSpawning.Instance.MinesInit();
        Run(Frame);
        Assert.Equal(12, MineRows());

        // A reset starts the turn again from the mines.
        Player.Die();
        Escape();
        StartRun();
        Game.MovedDistance = 30f;
        Run(Frame);
        Assert.True(fog.theFog.activeSelf);
    }

    [Fact]
    public void ThePirateShipStopsWarnsFiresAndLeavesFasterWithOneMoreStopNextRun()
    {
        Launch();
        PirateShipBehaviour ship = PirateShipBehaviour.Instance;
        Player.controlledSB.transform.position = new Vector3(0f, -9f, 0f);

        ship.gameObject.SetActive(true);
        ship.pirateEventBool = true;
        Run(1f);
        // Dying mid-voyage must hide the ship and put it back at its start, (6, −20, 0).
        Player.Die();
        Assert.False(ship.gameObject.activeSelf);
        Assert.Equal(new Vector3(6f, -20f, 0f), ship.transform.position);

        // The next run's ship sails 2 units per second faster and fires one more volley.
        Assert.Equal((10f, 3, true), Sail(ship));
        Assert.Equal((12f, 4, true), Sail(ship));
    }

    /// <summary>Starts the ship as GameController does; runs it to its end when asked.</summary>
    static (float speed, int volleys, bool warned) Sail(PirateShipBehaviour ship)
    {
        ship.gameObject.SetActive(true);
        ship.pirateEventBool = true;
        Run(Frame);
        float y = ship.transform.position.y;
        Run(Frame);
        // Speed in units per second from one frame's rise times 60; a step of 1/6 unit gives 10.
        float speed = Mathf.Round((ship.transform.position.y - y) * 60f);
        var balls = new HashSet<CannonBallBehaviour>();
        int volleys = 0;
        bool warned = false;
        // At most 3600 frames, a minute, until the ship deactivates itself.
        for (int i = 0; i < 3600 && ship.gameObject.activeSelf; i++)
        {
            Run(Frame);
            // A frame counts as one volley when any cannonball not seen before appears;
            // HashSet.Add is true only for a new ball, so balls from several cannons in the same
            // frame make one volley.
            if (All<CannonBallBehaviour>().Count(ball => balls.Add(ball)) > 0)
            {
                volleys++;
            }
            // A warning is any cannon whose second child is active on some frame.
            warned |= ship.cannonPoints.Any(cannon => cannon.transform.GetChild(1).gameObject.activeSelf);
        }
        return (speed, volleys, warned);
    }

    [Fact]
    public void TheRewardStarfishComeAfterTheMinesAndTheShipGiveACoinEachAndFallFasterEachRun()
    {
        Launch();
        StartRun();
        Game.MovedDistance = 30f;
        Run(Frame);
        DestroyAll<IndvMineBehaviour>();
        Run(0.1f);
        // Distance 100 brings the ship; it is reset by hand so the reward can come at 200.
        Game.MovedDistance = 100f;
        Run(0.1f);
        Assert.True(PirateShipBehaviour.Instance.gameObject.activeSelf);
        PirateShipBehaviour.Instance.PirateEventReset();
        Game.MovedDistance = 200f;
        Run(0.1f);

        IndvStarFishBehaviour[] starfish = All<IndvStarFishBehaviour>();
        Assert.Equal(8, starfish.Length);
        Assert.Equal(3f, FallSpeed(starfish[0]), 3);
        // A starfish put on the board is collected for one coin, shown with a leading space.
        starfish[0].transform.position = Board;
        Run(Frame);
        Assert.Equal(1, Coins);
        Assert.Equal(" 1", UI.collectibleScoreText.text);

        int obstacles = Obstacles();
        DestroyAll<IndvStarFishBehaviour>();
        // With the starfish gone, obstacles spawn again within 1.6 seconds.
        Run(1.6f);
        Assert.True(Obstacles() > obstacles);

        // The next reward has 12 starfish falling at 3.5 units per second, against 8 at 3 the
        // first time.
        RewardEventSpawn.Instance.RewardInit();
        Run(Frame);
        Assert.Equal(12, All<IndvStarFishBehaviour>().Length);
        Assert.Equal(3.5f, FallSpeed(All<IndvStarFishBehaviour>()[0]), 3);
        RewardEventSpawn.Instance.RewardEventReset();
        Run(Frame);
        Assert.Empty(All<IndvStarFishBehaviour>());
    }

    static float FallSpeed(Component item)
    {
        float y = item.transform.position.y;
        Run(Frame);
        // Units per second downward, from one frame's drop times 60; a drop of 0.05 gives 3.
        return (y - item.transform.position.y) * 60f;
    }
}
