/*
 * Runs boss, block, mover and angle-changer components, in loaded level scenes or bare, and checks
 * positions, lives and targets at set times. Boss builds a DragonBoss with one spot in each list,
 * a fireball prefab and death props. It also makes the first barrel's bullet a PK-tagged shot, so
 * tests can count live shots by tag. StartGame waits, clicks and waits again before assertions
 * begin. Mover and Grid build the BlockMover and BlockGrid setups that the block tests ride and
 * push.
 */
using UnityEngine;
using Xunit;
using static LevelScene;
using static UnityEngine.Engine;

public class MovingPartsTests : EngineTest
{
    /// <summary>
    /// Makes a bare transform at (x, y) to use as a boss target.
    /// </summary>
    static Transform Spot(float x, float y)
    {
        return Make("Spot", null, "Untagged", x, y).transform;
    }

    /// <summary>
    /// lives is the number of hits the boss can take, and y is its start height. For example, the
    /// first boss test starts it at (6, 8), above its target at (6, 4).
    /// </summary>
    static DragonBoss Boss(LevelScene s, int lives, float y)
    {
        GameObject shot = s.firstBarrel.m_bullet = Prefab("Shot", "PK");
        Bullet b = shot.AddComponent<Bullet>();
        b.m_transform = shot.transform;
        b.m_speed = 20f;
        shot.AddComponent<Collider>();
        DragonBoss boss = Make("Boss", null, "Untagged", 6f, y).AddComponent<DragonBoss>();
        boss.gameObject.AddComponent<Collider>();
        boss.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        boss.m_lives = lives;
        // A one-second wait with no random range keeps firing times the same on every run.
        boss.m_waitingTime = 1f;
        boss.m_randomWaitingRange = 0f;
        boss.m_transform = boss.transform;
        boss.m_player = s.player.transform;
        boss.m_target = Spot(6f, 4f);
        boss.m_spots2 = new[] { Spot(6f, 0f) };
        boss.m_spots3 = new[] { Spot(-6f, 4f) };
        boss.m_centralTarget = Spot(6f, 8f);
        boss.m_starFinalDest = Spot(0f, 10f);
        boss.m_bulletStartPoint = Make("Mouth", boss.transform).transform;
        boss.m_bullet = Prefab("Fireball", "Untagged", 1f);
        boss.m_bullet.AddComponent<Bullet>().m_transform = boss.m_bullet.transform;
        boss.m_aimParticles = Prefab("Aim");
        boss.m_animation = boss.gameObject.AddComponent<Animation>();
        boss.dragonVO = boss.gameObject.AddComponent<AudioSource>();
        boss.audioClip = new[] { new AudioClip(), new AudioClip() };
        boss.m_objects = new[] { Make("Wings", boss.transform) };
        boss.m_showAfterDeath = new[] { Make("Bridge") };
        boss.m_showAfterDeath[0].SetActive(false);
        boss.m_destroyParticles = Prefab("Hit");
        boss.m_deathParticles = Prefab("Death");
        boss.m_starPrefab = Prefab("BossStar");
        boss.m_starPrefab.AddComponent<SinMovement>();
        return boss;
    }

    static void StartGame()
    {
        Run(1.5f);
        Click();
        Run(2.5f);
    }

    [Fact]
    public void BossFiresFromItsSpotAndAHitCostsALifeSpeedsItUpAndChangesSpots()
    {
        LevelScene s = Load("boss1");
        DragonBoss boss = Boss(s, 3, 8f);
        StartGame();
        Vector3 player = s.player.transform.position;
        // After the start, the boss is within 0.5 of its target and faces the player.
        Assert.True(Vector3.Distance(boss.transform.position, boss.m_target.position) <= 0.5f);
        Assert.Equal((player - boss.transform.position).normalized, boss.transform.forward);
        // At 1.5 s more, a fireball leaves the mouth towards the player and plays its sound once,
        // and aim particles mark the player's position.
        Run(1.5f);
        GameObject fireball = GameObject.Find("Fireball(Clone)");
        Assert.Equal(boss.m_bulletStartPoint.position, fireball.transform.position);
        Assert.Equal((player - fireball.transform.position).normalized, fireball.GetComponent<Bullet>().m_direction);
        Assert.Equal(1, fireball.GetComponent<AudioSource>().playCount);
        Assert.Equal(player, GameObject.Find("Aim(Clone)").transform.position);
        // At 1.2 s more, the boss has moved on to its second spot.
        Run(1.2f);
        Assert.Same(boss.m_spots2[0], boss.m_target);
        // The player's shot hits. Lives drop from 3 to 2, speed becomes 17.5 and the central
        // target is chosen. The shot is gone, the fireball is deactivated, and hit particles
        // appear.
        Click();
        Run(0.5f);
        Assert.Equal(2, boss.m_lives);
        Assert.Equal(17.5f, boss.m_speed);
        Assert.Same(boss.m_centralTarget, boss.m_target);
        Assert.Empty(GameObject.FindGameObjectsWithTag("PK"));
        Assert.False(fireball.activeSelf);
        Assert.NotNull(GameObject.Find("Hit(Clone)"));
        // Four seconds later it heads for its third spot.
        Run(4f);
        Assert.Same(boss.m_spots3[0], boss.m_target);
    }

    [Fact]
    public void BossAtNoLivesHidesPartsAndCarriesTheStarToItsFinalSpot()
    {
        LevelScene s = Load("boss1");
        DragonBoss boss = Boss(s, 1, 0f);
        // It starts at the second spot with one life, so the single hit kills it.
        boss.m_target = boss.m_spots2[0];
        StartGame();
        Click();
        Run(1.5f);
        // Death queues DieOnGround, hides the wings and spawns death particles. One second later
        // the bridge shows and a star appears.
        Assert.Contains("DieOnGround", boss.m_animation.queued);
        Assert.False(boss.m_objects[0].activeSelf);
        Assert.NotNull(GameObject.Find("Death(Clone)"));
        Run(1f);
        Assert.True(boss.m_showAfterDeath[0].activeSelf);
        GameObject star = GameObject.Find("BossStar(Clone)");
        Run(1.5f);
        // The star stays on the boss until the boss goes inactive. It then ends directly above its
        // final spot, by 0.6 to 1.
        Assert.Equal(boss.transform.position, star.transform.position);
        Run(1f);
        Assert.False(boss.gameObject.activeSelf);
        Vector3 off = star.transform.position - boss.m_starFinalDest.position;
        Assert.Equal(new Vector3(0f, off.y, 0f), off);
        Assert.InRange(off.y, 0.6f, 1f);
    }

    /// <summary>
    /// Parents the barrel under a mover at x 8 that moves right up to 2 units, at speed 4 both
    /// ways. A non-looping mover deactivates when it stops.
    /// </summary>
    static BlockMover Mover(Barrel barrel, bool loop)
    {
        BlockMover mover = Make("Mover", null, "Untagged", 8f).AddComponent<BlockMover>();
        barrel.transform.parent = mover.transform;
        mover.m_moveDirection = Vector3.right;
        mover.m_limitDistance = 2f;
        mover.m_speed = mover.m_returnSpeed = 4f;
        mover.m_loop = loop;
        mover.m_deActivateAtStop = !loop;
        return mover;
    }

    /// <summary>
    /// Each bool array is one row of 2-unit cells; for example, new bool[2] is a row of two false
    /// cells.
    /// </summary>
    static BlockGrid Grid(params bool[][] rows)
    {
        BlockGrid grid = Make("Grid").AddComponent<BlockGrid>();
        grid.m_cellSize = 2f;
        grid.m_rows = System.Array.ConvertAll(rows, r => new BlockGrid.Row { m_cells = r });
        return grid;
    }

    [Fact]
    public void ShotPushesBlockOneCellAndMoverCarriesThePlayerThenReturns()
    {
        LevelScene s = Load();
        BlockGrid grid = Grid(new bool[2], new bool[2]);
        PushableBlock block = Make("Block").AddComponent<PushableBlock>();
        block.m_grid = grid;
        block.m_row = 1;
        grid.m_blocks = new[] { block };
        // The first barrel rides the block in row 1, and the second rides the mover.
        s.firstBarrel.transform.parent = block.transform;
        BlockMover mover = Mover(s.secondBarrel, false);
        StartGame();
        Assert.Equal(new Vector3(4f, 0f, 0f), GameObject.Find("CoinRow").transform.GetChild(2).position);
        // The shot pushes the block one 2-unit cell, to x -2. The player lands near x 10, the
        // mover's 8 plus its limit of 2.
        Click();
        Run(1.2f);
        Assert.Equal(new Vector3(-2f, 0f, 0f), block.transform.position);
        Vector3 end = s.player.transform.position;
        Assert.InRange(end.x, 10f, 10.1f);
        Run(1f);
        // The non-looping mover stays at the far end while the player is aboard. After the player
        // shoots out, it has come back to x 8.4 to 8.5 within 1 s.
        Assert.Equal(end, mover.transform.position);
        Click();
        Run(1f);
        Assert.InRange(mover.transform.position.x, 8.4f, 8.5f);
    }

    [Fact]
    public void LoopingMoverTurnsOnlyWithoutPlayerStopsOnLostLifeAndKeepsItsWay()
    {
        LevelScene s = Load();
        BlockMover mover = Mover(s.secondBarrel, true);
        // A second looping mover, activated and with no player, should keep moving throughout.
        BlockMover empty = Mover(MakeBarrel("Empty", 0f, -20f, 0f), true);
        empty.m_activated = true;
        StartGame();
        // With the player aboard, the mover reaches about x 10 and turns back only after the
        // player leaves.
        Click();
        Run(1.5f);
        Assert.InRange(mover.transform.position.x, 10f, 10.1f);
        Click();
        Run(0.5f);
        Assert.InRange(mover.transform.position.x, 8f, 8.6f);
        // The mover halts between 8.5 and 9.9 and holds still for 0.6 s. Afterwards it carries on
        // to about x 10.
        Run(2.6f);
        Vector3 stopped = mover.transform.position;
        Run(0.6f);
        Assert.Equal(stopped, mover.transform.position);
        Assert.InRange(stopped.x, 8.5f, 9.9f);
        Run(1.5f);
        Assert.InRange(mover.transform.position.x, 9.9f, 10.1f);
        Vector3 was = empty.transform.position;
        Run(0.1f);
        Assert.NotEqual(was, empty.transform.position);
    }

    [Fact]
    public void BlockMovesOnlyToFreeCellsInsideTheGridWithoutAnotherBlock()
    {
        BlockGrid grid = Grid(new bool[2], new[] { false, true }, new bool[1]);
        PushableBlock block = Make("Block").AddComponent<PushableBlock>();
        PushableBlock other = Make("Other").AddComponent<PushableBlock>();
        block.m_grid = other.m_grid = grid;
        other.m_row = 2;
        grid.m_blocks = new[] { block, other };
        Step();
        // Each push waits 1.1 s and checks the block. Here forward moves z by -2 and -right moves
        // x by +2, as the expected positions show. A push into a true cell, off the grid or onto
        // the other block's row-2 cell leaves the block in place.
        void Push(Vector3 dir, float x, float z)
        {
            block.PushBlock(dir);
            Run(1.1f);
            Assert.Equal(new Vector3(x, 0f, z), block.transform.position);
        }
        Push(Vector3.right, 0f, 0f);
        Push(Vector3.forward, 0f, -2f);
        Push(-Vector3.right, 0f, -2f);
        Push(Vector3.forward, 0f, -2f);
        Push(-Vector3.forward, 0f, 0f);
        Push(-Vector3.right, 2f, 0f);
        Push(-Vector3.right, 2f, 0f);
        Push(Vector3.right, 0f, 0f);
        // IsFree is expected false for (3, 0) and (0, -1).
        Assert.True(grid.IsFree(2, 0) && !grid.IsFree(3, 0) && !grid.IsFree(0, -1));
    }

    [Fact]
    public void PingPongAngleChangerWaitsItsDelayThenTurnsBackWithoutRepeatingTheLastAngle()
    {
        Barrel barrel = MakeBarrel("Barrel", 0f, 0f, 0f);
        AngleChanger changer = barrel.gameObject.AddComponent<AngleChanger>();
        changer.m_angles = new[] { new Vector3(0f, 0f, 90f), new Vector3(0f, 0f, 180f), new Vector3(0f, 0f, 270f) };
        changer.m_pingPong = true;
        changer.m_startDelay = 0.5f;
        Step();
        // During the 0.5 s start delay the barrel is not turning, so it can shoot.
        Assert.True(barrel.CanShoot());
        // Every 2 s the barrel points at the next angle: 90, 180, 270, then back through 180 to 90
        // and 180. Neither end angle is repeated.
        foreach (Vector3 up in new[] { -Vector3.right, -Vector3.up, Vector3.right, -Vector3.up, -Vector3.right, -Vector3.up })
        {
            Run(2f);
            Assert.Equal(up, barrel.transform.up);
        }
    }

    [Fact]
    public void AngleChangerTurnsToEachAngleAndBarrelCannotShootWhileTurning()
    {
        Barrel barrel = LevelScene.MakeBarrel("Barrel", 0f, 0f, 0f);
        AngleChanger changer = barrel.gameObject.AddComponent<AngleChanger>();
        changer.m_angles = new[] { new Vector3(0f, 0f, 90f), new Vector3(0f, 0f, 0f) };
        Engine.Step();
        // With no delay, turning starts on the first frame and blocks shooting. After 1.1 s the
        // barrel is at 90 degrees, with up along -x, and 2 s later it is back at 0.
        Assert.True(changer.IsRotating);
        Assert.False(barrel.CanShoot());
        Engine.Run(1.1f);
        Assert.False(changer.IsRotating);
        Assert.True(barrel.CanShoot());
        Assert.Equal(new Vector3(-1f, 0f, 0f), barrel.transform.up);
        Engine.Run(2f);
        Assert.Equal(Vector3.up, barrel.transform.up);
    }
}
