// The engine's part: lays out the game's one scene in code, as a Unity scene and its prefabs would fill it,
// and plays commands on it at 50 frames a second.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Build fills the static fields below, and Do and State read them without checks, so Build must
/// run before either; calling it again first wipes the old scene.
/// </summary>
public static class Scene
{
    public static BuildManager Manager;
    public static MapCube[] Tiles;
    public static Button UpgradeButton, DestroyButton;
    public static Camera Camera;
    public static PlanarReflection Reflection;
    public static WaterBase WaterBase;
    static Transform prefabs;

    public static void Build()
    {
        // Clear also resets coroutines, pending destroys, trigger contacts and the hovered
        // collider, so a rebuilt scene keeps nothing from the last one.
        PlayerLoop.Clear();
        // The index is the layer number, so LayerMask.GetMask("MapCube") gives 1 << 8 = 256, the
        // layer every tile gets below.
        LayerMask.names[8] = "MapCube";
        prefabs = Make("Prefabs", null).transform;
        // Deactivated before anything is placed under it, so templates get no Awake, Start or
        // Update, join no trigger checks and escape tag searches; Instantiate gives each clone no
        // parent and its own active flag, so clones run.
        prefabs.gameObject.SetActive(false);
        Make("Start", null, -9, 1, 0);
        Make("Destination", null, 9, 1, 0);
        var cam = Make("Main Camera", null, 0, 20, 0);
        cam.tag = "MainCamera";
        // A 90 degree turn about x points the camera straight down; orthographicSize 6 over a
        // 600-pixel screen makes a pixel 12 / 600 = 0.02 units, with screen right as world +x and
        // screen up as world +z, so a click at (200, 400) lands on (-4, 0, 2), the tile Cube1.
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        Camera = cam.AddComponent<Camera>();
        Camera.orthographicSize = 6;
        cam.AddComponent<cameraMove>().speed = 5;
        Make("EventSystem", null).AddComponent<EventSystem>();

        var canvas = Make("Canvas", null).transform;
        var money = Make("Money", canvas);
        // Rectangles are screen pixels from the bottom left; the pointer counts as over the UI
        // inside any of them, here from (10, 550) to (210, 590).
        money.AddComponent<Text>().rect = new Rect(10, 550, 200, 40);
        money.AddComponent<Animator>();
        for (int i = 1; i <= 2; i++)
        {
            var toggle = Make("T" + i, canvas);
            toggle.tag = "toggle";
            // Only the Checkmark grandchild gets a rectangle: i * 100 - 90 starts T1's at x 10 and
            // T2's at x 110, each 90 wide.
            Make("Checkmark", Make("Background", toggle.transform).transform).AddComponent<Image>().rect = new Rect(i * 100 - 90, 10, 90, 40);
        }
        var panel = Make("UpgradeCanvas", null);
        UpgradeButton = Make("Upgrade", panel.transform).AddComponent<Button>();
        DestroyButton = Make("Destroy", panel.transform).AddComponent<Button>();
        panel.SetActive(false);

        var bullet = Make("Bullet", prefabs);
        bullet.tag = "bullet";
        bullet.AddComponent<SphereCollider>().isTrigger = true;
        bullet.AddComponent<Bullet>().boomEffect = Effect("Boom");
        var manager = Make("GameManager", null);
        manager.AddComponent<GameManager>();
        Manager = manager.AddComponent<BuildManager>();
        Manager.moneyText = money.GetComponent<Text>();
        Manager.upgradeCanvas = panel;
        Manager.buttonUpgrade = UpgradeButton;
        Manager.Turrets = new[]
        {
            new TurretData { turretPrefab = Gun("Turret1", 0.5f, bullet), buildCost = 100, turretFirstUpdatePrefab = Gun("Turret2", 0.3f, bullet),
                firstUpdateCost = 50, turretSecondUpdatePrefab = Gun("Turret3", 0.2f, bullet), secondUpdateCost = 50, type = TurretType.Turret1 },
            new TurretData { turretPrefab = Ice("Ice1", 1), buildCost = 60, turretFirstUpdatePrefab = Ice("Ice2", 2),
                firstUpdateCost = 40, turretSecondUpdatePrefab = Ice("Ice3", 3), secondUpdateCost = 60, type = TurretType.Turret2 },
        };

        GameObject build = Effect("BuildEffect"), upgrade = Effect("UpgradeEffect"), destroy = Effect("DestroyEffect");
        Tiles = new MapCube[6];
        for (int i = 0; i < 6; i++)
        {
            // i % 3 * 4 - 4 gives x of -4, 0 and 4, and the first three tiles sit at z 2, the rest
            // at z -2; Cube5 (i = 4) lands at (0, 0, -2).
            var tile = Make("Cube" + (i + 1), null, i % 3 * 4 - 4, 0, i < 3 ? 2 : -2);
            tile.layer = 8;
            tile.AddComponent<BoxCollider>();
            tile.AddComponent<Renderer>();
            Tiles[i] = tile.AddComponent<MapCube>();
            Tiles[i].normalBuildEffect = build;
            Tiles[i].upgradeEffect = upgrade;
            Tiles[i].destroyEffect = destroy;
        }

        var explosion = Effect("Explosion");
        // Range(1, 11) makes eleven waves; wave i uses the class Eenemy i, and only the first wave
        // has two enemies.
        Make("EnemySpawn", null).AddComponent<EnemySpawn>().waves =
            Enumerable.Range(1, 11).Select(i => new Wave { enemyPrefab = Enemy(i, explosion), count = i == 1 ? 2 : 1 }).ToArray();
        var water = Make("Water", null, 0, -1, 0);
        Reflection = water.AddComponent<PlanarReflection>();
        WaterBase = water.AddComponent<WaterBase>();
        var waterTile = Make("WaterTile", water.transform);
        waterTile.AddComponent<Renderer>();
        waterTile.AddComponent<WaterTile>();
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static GameObject Effect(string name)
    {
        var g = Make(name, prefabs);
        // The shared tag lets State list active effects by name; templates under the inactive root
        // are left out, and clones carry Instantiate's (Clone) suffix.
        g.tag = "effect";
        return g;
    }

    // A turret's range is a trigger around it.
    static GameObject Range(string name)
    {
        var g = Make(name, prefabs);
        var range = g.AddComponent<SphereCollider>();
        range.isTrigger = true;
        // The stub tests this as a box 5 units wide, so an enemy's unit box overlaps it while
        // every axis offset is at most 2.5 + 0.5 = 3.
        range.radius = 2.5f;
        return g;
    }

    static GameObject Gun(string name, float attackTime, GameObject bullet)
    {
        var g = Range(name);
        // The head is the turret's first child, which State reports as the aim; FirePosition sits
        // 0.5 ahead of the head, so it turns with it.
        var head = Make("Turret", g.transform, 0, 0.5f, 0);
        var turret = g.AddComponent<Turret>();
        turret.firePostion = Make("FirePosition", head.transform, 0, 0, 0.5f).transform;
        turret.bulletPrefab = bullet;
        turret.attackTime = attackTime;
        return g;
    }

    static GameObject Ice(string name, float speedDown)
    {
        var g = Range(name);
        g.AddComponent<IceTurret>().speedDown = speedDown;
        return g;
    }

    static GameObject Enemy(int type, GameObject explosion)
    {
        var g = Make("Eenemy" + type, prefabs);
        g.tag = "enemy";
        g.AddComponent<BoxCollider>();
        // The class is found by the name Eenemy plus the number in TdEnemy's assembly, and must
        // derive from TdEnemy for the cast; hit points come to 30 per type.
        var enemy = (TdEnemy)g.AddComponent(typeof(TdEnemy).Assembly.GetType("Eenemy" + type));
        enemy.agent = g.AddComponent<NavMeshAgent>();
        enemy.hpSlider = Make("HP", g.transform, 0, 1, 0).AddComponent<Slider>();
        enemy.explosionEffect = explosion;
        enemy.speed = 4;
        enemy.hp = type * 30;
        return g;
    }

    public static void Do(string command)
    {
        // Empty words are dropped; a blank line leaves none, so a[0] throws
        // IndexOutOfRangeException.
        var a = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        float seconds = 0;
        switch (a[0])
        {
            case "click":
            case "move":
                Input.mousePosition = new Vector3(F(1), F(2), 0);
                // move sets false, so only click makes buttonDown true for the first frame below;
                // the mouse position stays for later commands.
                Input.buttonDown[0] = a[0] == "click";
                break;
            case "upgrade":
                Press(UpgradeButton, Manager.OnUpgradeButtonDown);
                break;
            case "destroy":
                Press(DestroyButton, Manager.OnDestroyButtonDown);
                break;
            case "key":
                Input.keys.Add(Enum.Parse<KeyCode>(a[1]));
                seconds = F(2);
                break;
            case "turn":
                Input.button[1] = true;
                Input.axes["Mouse X"] = F(1);
                Input.axes["Mouse Y"] = F(2);
                seconds = F(3);
                break;
            case "wait":
                seconds = F(1);
                break;
        }
        // Each frame is 0.02 seconds, so wait 1.5 runs 75 frames; other commands, or a time that
        // rounds to zero, still run one frame so the new input is seen.
        for (int i = 0; i < Math.Max(1, Math.Round(seconds * 50)); i++) PlayerLoop.Frame(0.02f);
        // Held input is released here rather than per frame, so it lasts exactly this command;
        // mouse position and buttonDown are left alone.
        Input.keys.Clear();
        Input.axes.Clear();
        Input.button[1] = false;
    }

    // As the UI would: only while the panel is shown and the button is interactable.
    static void Press(Button button, Action onClick)
    {
        // The handler runs at once, before this command's frames, so the first of them already
        // sees its effect.
        if (button.gameObject.activeInHierarchy && button.interactable) onClick();
    }

    public static string State()
    {
        var s = new StringBuilder();
        s.AppendLine($"money {Manager.moneyText.text}, flicked {Manager.moneyText.GetComponent<Animator>().triggers.Count} times");
        var panel = Manager.upgradeCanvas;
        s.AppendLine(panel.activeSelf ? $"panel at {panel.transform.position}, upgrade {(UpgradeButton.interactable ? "on" : "off")}" : "panel hidden");
        foreach (var t in Tiles)
        {
            var turret = t.myTurret;
            // The Object bool conversion treats a destroyed turret like null, so it prints no
            // line.
            if (turret)
                s.AppendLine($"{t.name}: {turret.name} level {t.curLevel}" + (turret.transform.childCount > 0 ? $", aims at {turret.transform.GetChild(0).eulerAngles.y:F0}" : ""));
            var color = t.GetComponent<Renderer>().material.color;
            // Equals compares the colour fields exactly, so only a tile differing from pure white
            // is reported.
            if (!color.Equals(Color.white)) s.AppendLine($"{t.name} is {color}");
        }
        // The tag search skips inactive objects, so enemy templates under Prefabs are not listed.
        foreach (var e in GameObject.FindGameObjectsWithTag("enemy").Select(g => g.GetComponent<TdEnemy>()))
            s.AppendLine($"{e.name} at {e.transform.position}, hp {e.hp} ({e.hpSlider.value:F2}), speed {e.agent.speed}");
        s.AppendLine($"bullets {GameObject.FindGameObjectsWithTag("bullet").Length}, effects: {string.Join(" ", GameObject.FindGameObjectsWithTag("effect").Select(g => g.name))}");
        s.AppendLine($"camera at {Camera.transform.position}, angles {Camera.transform.eulerAngles}");
        s.AppendLine($"water rendered: {Reflection.tile?.name} and {WaterBase.tile?.name} for {Reflection.renderCamera?.name}");
        return s.ToString();
    }
}
