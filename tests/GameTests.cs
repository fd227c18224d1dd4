/*
 * Checks turret building, upgrading and removal, enemy waves and rewards, turret aiming and
 * bullets, ice-turret slowing, tile hover colours, camera flight and water-tile rendering through
 * xUnit facts. Each fact starts from a freshly built scene, plays text commands through Scene.Do
 * and reads the results back from Scene's fields, object tags and clone names. In these facts a
 * click near the top of the screen picks a turret and a later click on a tile builds it. Until
 * steps frames for facts whose outcome depends on when enemies arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scene is static, so tests run one at a time; each lays out the example's scene afresh and plays its commands.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for every fact, so this rebuild runs before each one.
    /// </summary>
    public GameTests() => Scene.Build();

    static void Do(params string[] commands) => Array.ForEach(commands, Scene.Do);
    /// <summary>
    /// Tiles are numbered from 1 here, so Cube(1) is Scene.Tiles[0].
    /// </summary>
    static MapCube Cube(int n) => Scene.Tiles[n - 1];
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
    /// <summary>
    /// Unity names an instantiated copy after its prefab with "(Clone)" added, so this counts live
    /// effects made from one prefab.
    /// </summary>
    static int Effects(string name) => Tagged("effect").Count(g => g.name == name + "(Clone)");
    /// <summary>
    /// Throws if no enemy is alive, so callers step frames until one exists.
    /// </summary>
    static TdEnemy FirstEnemy => Tagged("enemy")[0].GetComponent<TdEnemy>();
    static string Money => Scene.Manager.moneyText.text;

    /// <summary>
    /// Runs up to 5000 zero-length frames, stopping as soon as the condition holds; the final
    /// assert fails the fact instead of looping forever.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 5000 && !done(); i++) Do("wait 0");
        Assert.True(done());
    }

    [Fact]
    public void ToggleChoosesItsTurret()
    {
        // The turret picked at x = 150 is the second entry of the manager's turret list.
        Do("click 150 30", "click 200 400");
        Assert.Same(Scene.Manager.Turrets[1], Cube(1).myTurretData);
        Assert.NotNull(Cube(1).myTurret.GetComponent<IceTurret>());
    }

    [Fact]
    public void BuildPaysAndPlacesTurretOneTileAbove()
    {
        Do("click 50 30", "click 200 400");
        // A first-level build leaves ￥200.
        Assert.Equal("￥200", Money);
        Assert.Equal(1, Cube(1).curLevel);
        // Vector3.ToString rounds to one decimal, so positions are compared as text.
        Assert.Equal("(-4.0, 1.0, 2.0)", Cube(1).myTurret.transform.position.ToString());
        Assert.Equal(1, Effects("BuildEffect"));
    }

    [Fact]
    public void BuildNeedsAChosenTurretAndEnoughMoney()
    {
        // Tile 1 stays empty through tile clicks made without a chosen turret.
        Do("click 200 400", "click 100 570", "click 200 400");
        Assert.False(Cube(1).myTurret);
        // Three builds use up all the money, so the fourth click on tile 4 builds nothing and
        // fires exactly one "flick" trigger on the money text.
        Do("click 50 30", "click 200 400", "click 400 400", "click 600 400", "click 200 200");
        Assert.Equal("￥0", Money);
        Assert.False(Cube(4).myTurret);
        Assert.Equal(new[] { "flick" }, Scene.Manager.moneyText.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void SecondClickOnBuiltTileClosesPanel()
    {
        // A second click on a built tile opens the upgrade panel at the turret's position.
        Do("click 50 30", "click 200 400", "click 200 400");
        Assert.True(Scene.Manager.upgradeCanvas.activeSelf);
        Assert.Equal("(-4.0, 1.0, 2.0)", Scene.Manager.upgradeCanvas.transform.position.ToString());
        Assert.True(Scene.UpgradeButton.interactable);
        Do("click 200 400");
        Assert.False(Scene.Manager.upgradeCanvas.activeSelf);
    }

    [Fact]
    public void UpgradeSwapsPrefabsUntilLevelThree()
    {
        // Each upgrade here costs 50, which takes ￥200 down to ￥150 and then ￥100. Upgrading also
        // closes the panel.
        Do("click 50 30", "click 200 400", "click 200 400", "upgrade");
        Assert.Equal(("Turret2(Clone)", 2, "￥150"), (Cube(1).myTurret.name, Cube(1).curLevel, Money));
        Assert.False(Scene.Manager.upgradeCanvas.activeSelf);
        // At level 3 the panel reopens with its upgrade button disabled, and the level-2 instance
        // is gone.
        Do("click 200 400", "upgrade", "click 200 400");
        Assert.Equal(("Turret3(Clone)", 3, "￥100"), (Cube(1).myTurret.name, Cube(1).curLevel, Money));
        Assert.False(Scene.UpgradeButton.interactable);
        Assert.Null(GameObject.Find("Turret2(Clone)"));
    }

    [Fact]
    public void DestroyEmptiesTheTile()
    {
        // Destroying resets the tile to level 0, removes the turret, plays one DestroyEffect and
        // hides the panel.
        Do("click 50 30", "click 200 400", "click 200 400", "destroy");
        Assert.Equal(0, Cube(1).curLevel);
        Assert.False(Cube(1).myTurret);
        Assert.Null(GameObject.Find("Turret1(Clone)"));
        Assert.Equal(1, Effects("DestroyEffect"));
        Assert.False(Scene.Manager.upgradeCanvas.activeSelf);
    }

    [Fact]
    public void WavesComeOneAfterAnotherAndEveryTypeReachesTheGoal()
    {
        // One enemy appears on the first frame and a second after one second.
        Do("wait 0");
        Assert.Single(Tagged("enemy"));
        Do("wait 1");
        Assert.Equal(2, Tagged("enemy").Length);
        var seen = new HashSet<string>();
        // After a second enemy type has been seen, at most one enemy is alive at a time. By the
        // end, 11 differently named enemies have passed, none remain, and the money is ￥420.
        for (int i = 0; i < 4000; i++)
        {
            Do("wait 0");
            seen.UnionWith(Tagged("enemy").Select(g => g.name));
            Assert.True(Tagged("enemy").Length <= 1 || seen.Count == 1);
        }
        Assert.Equal(11, seen.Count);
        Assert.Empty(Tagged("enemy"));
        Assert.Equal("￥420", Money);
    }

    [Fact]
    public void EnemyWalksShowsHpAndDiesWithExplosionAndReward()
    {
        Do("wait 1");
        var enemy = FirstEnemy;
        Assert.Equal("(-5.1, 1.0, 0.0)", enemy.transform.position.ToString());
        // Half the health bar after 15 damage means 30 hp. Two more hits of 15 leave hp at 0, so
        // it does not go negative. The slider only updates on the next frame.
        enemy.TakeDamage(15);
        Do("wait 0");
        Assert.Equal(0.5f, enemy.hpSlider.value);
        enemy.TakeDamage(15);
        enemy.TakeDamage(15);
        Assert.Equal(0, enemy.hp);
        Do("wait 0");
        // Unity's overloaded bool is false once the object is destroyed.
        Assert.False(enemy);
        Assert.Equal(1, Effects("Explosion"));
        Assert.Equal("￥310", Money);
    }

    [Fact]
    public void TurretAimsAtFirstEnemyAndFiresEveryAttackTime()
    {
        Do("click 50 30", "click 200 400");
        var turret = Cube(1).myTurret.GetComponent<Turret>();
        var shots = new Dictionary<GameObject, int>();
        for (int frame = 0; frame < 100; frame++)
        {
            // The aim is read before the frame because a bullet fired during the frame must face
            // half a turn from it, within 1 degree.
            var aim = turret.transform.GetChild(0).eulerAngles.y;
            Do("wait 0");
            // A new bullet leaves the fire position turned half round.
            foreach (var bullet in Tagged("bullet").Where(b => shots.TryAdd(b, frame)))
                Assert.Equal(180, (bullet.transform.eulerAngles.y - aim + 360) % 360, 1.0);
            // Skips frames where there is no target, or the first target is a destroyed object.
            if (turret.enemies.Count == 0 || !turret.enemies[0]) continue;
            var d = turret.enemies[0].transform.position - turret.transform.position;
            // Unity's yaw is measured from +z toward +x, hence Atan2(x, z), normalised to 0–360
            // and matched within 3 degrees.
            Assert.Equal((MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg + 360) % 360, turret.transform.GetChild(0).eulerAngles.y, 3.0);
        }
        var frames = shots.Values.ToList();
        Assert.True(frames.Count >= 2);
        // shots keeps the first frame each bullet was seen, so consecutive bullets are at least 25
        // frames apart.
        Assert.All(frames.Zip(frames.Skip(1)), p => Assert.True(p.Second - p.First >= 25));
    }

    [Fact]
    public void BulletHomesOnItsTargetDamagesItAndExplodes()
    {
        Do("click 50 30", "click 200 400");
        Until(() => Tagged("bullet").Length > 0);
        var hp = FirstEnemy.hp;
        Until(() => Tagged("bullet").Length == 0);
        // The bullet vanishes after taking 20 hp off its target and leaves one Boom.
        Assert.Equal(hp - 20, FirstEnemy.hp);
        Assert.Equal(1, Effects("Boom"));
    }

    [Fact]
    public void BulletWhoseTargetIsGoneExplodes()
    {
        Do("click 50 30", "click 200 400");
        Until(() => Tagged("bullet").Length > 0);
        UnityEngine.Object.Destroy(FirstEnemy.gameObject);
        // One frame completes the destruction and the next lets the bullet react to its lost
        // target.
        Do("wait 0", "wait 0");
        Assert.Empty(Tagged("bullet"));
        Assert.Equal(1, Effects("Boom"));
    }

    [Fact]
    public void TurretDropsTargetDestroyedInRange()
    {
        Do("click 50 30", "click 200 400");
        var turret = Cube(1).myTurret.GetComponent<Turret>();
        Until(() => turret.enemies.Count > 0);
        turret.enemies[0].GetComponent<TdEnemy>().TakeDamage(100);
        // 0.6 seconds lets the killed enemy disappear; the turret's list must then hold no
        // destroyed entries.
        Do("wait 0.6");
        Assert.All(turret.enemies, e => Assert.True(e));
    }

    [Fact]
    public void IceTurretSlowsEnemiesInRangeAndGivesSpeedBack()
    {
        // Normal speed is 4. A level-1 ice turret cuts it to 3 while the enemy is between roughly
        // x = 2 and x = 7.5.
        Do("click 150 30", "click 600 200");
        Until(() => FirstEnemy.transform.position.x > 2);
        Assert.Equal(3, FirstEnemy.agent.speed);
        Until(() => FirstEnemy.transform.position.x > 7.5f);
        Assert.Equal(4, FirstEnemy.agent.speed);
    }

    [Fact]
    public void StrongestOfTwoIceTurretsSlowsUntilItIsDestroyed()
    {
        // With a level-1 and a level-2 ice turret in range, speed is 2, the stronger slow only.
        // Destroying the level-2 turret brings speed back to 3.
        Do("click 150 30", "click 600 200", "click 600 400", "click 600 400", "upgrade");
        Until(() => FirstEnemy.transform.position.x > 2);
        Assert.Equal(2, FirstEnemy.agent.speed);
        Do("click 600 400", "destroy", "wait 0");
        Assert.Equal(3, FirstEnemy.agent.speed);
        Until(() => FirstEnemy.transform.position.x > 7.5f);
        Assert.Equal(4, FirstEnemy.agent.speed);
    }

    [Fact]
    public void HoverTurnsOnlyEmptyTilesRed()
    {
        // Hovering turns only an empty tile red, and moving off a built tile leaves it white.
        Do("move 400 400");
        Assert.Equal(Color.red, Cube(2).GetComponent<Renderer>().material.color);
        Do("click 50 30", "click 400 400", "move 400 500");
        Assert.Equal(Color.white, Cube(2).GetComponent<Renderer>().material.color);
        Do("move 400 400");
        Assert.Equal(Color.white, Cube(2).GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void CameraFliesAndTurnsWithPitchHeldBetweenMinus20And80()
    {
        Do("key W 1", "key D 1", "key Q 0.4");
        Assert.Equal("(5.0, 15.0, 2.0)", Scene.Camera.transform.position.ToString());
        Do("turn 1 -1 0.5");
        // Pitch stops at 80. Turning down then stops at -20, which eulerAngles reports as 340,
        // while the yaw of 125 is kept.
        Assert.Equal("(80.0, 125.0, 0.0)", Scene.Camera.transform.eulerAngles.ToString());
        Do("turn 0 1 2");
        Assert.Equal("(340.0, 125.0, 0.0)", Scene.Camera.transform.eulerAngles.ToString());
    }

    [Fact]
    public void WaterTileHandsEachRenderToItsParentsRenderers()
    {
        // After one frame the water tile has passed itself and the rendering camera to both
        // renderers.
        Do("wait 0");
        var tile = GameObject.Find("WaterTile").transform;
        Assert.Equal((tile, Scene.Camera), (Scene.Reflection.tile, Scene.Reflection.renderCamera));
        Assert.Equal((tile, Scene.Camera), (Scene.WaterBase.tile, Scene.WaterBase.renderCamera));
    }

    [Fact]
    public void GameManagerHelpers()
    {
        // An empty list gives 0.
        Assert.Equal(0, GameManager.getMax(new List<float>()));
        // GameObject.Find skips inactive objects, but FindHideChildGameObject still finds the
        // hidden Destroy button.
        Assert.Null(GameObject.Find("Destroy"));
        Assert.Same(Scene.DestroyButton.gameObject, GameManager.FindHideChildGameObject(Scene.Manager.upgradeCanvas, "Destroy"));
    }
}
