// The scene the scripts expect, wired as the engine's editor would wire it (blank placeholder art),
// and the player's commands. The host does the engine player's part and adds no rule of the game.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build fills every field. Run and Status then read menu, game, storyBoard, player and panels, so
/// a Scene made with new instead of Build fails on its first command.
/// </summary>
public class Scene
{
    public GameController game;
    public MenuController menu;
    public PlayerController player;
    public Spawner spawner;
    public StoryBoard storyBoard;
    /// <summary>
    /// The Digger prefab under the inactive prefab root; the gate's Enemy also holds it as
    /// enemyWeapon.
    /// </summary>
    public GameObject digger;
    /// <summary>
    /// The panels that Status tests with Shown, listed in its output in this order.
    /// </summary>
    GameObject[] panels;

    /// <summary>
    /// Builds the scene and runs its first frame; call Engine.Clear() before it for a fresh scene.
    /// </summary>
    public static Scene Build(bool reset = false)
    {
        Scene s = new Scene();
        // Made first, so in the first frame its Awake runs before every other Awake and its Start
        // before every other Start, where it has them, because the engine walks objects in
        // creation order.
        if (reset)
        {
            Make("ResetPlayerPrefs", null, 0, 0, typeof(ResetPlayerPrefs));
        }
        // The prefabs stay under an inactive root, so they never run themselves.
        GameObject prefabs = Hide(Make("Prefabs", null));

        GameObject camera = Make("Main Camera", null, 0, 0, typeof(Camera), typeof(CameraFollow));
        // Camera.main picks the live camera tagged MainCamera, so this tag is what lets scripts
        // find it.
        camera.tag = "MainCamera";
        // While the camera stays here, with orthographicSize 5 and a 1080 by 1920 screen, the view
        // spans x from -2.81 to 2.81 and y from -2 to 8, so screen pixel x 540 maps to world x 0.
        camera.transform.position = new Vector3(0, 3, -10);

        // DataController comes first, so its Start loads the saved progress before GameController.Start shows it.
        GameObject controller = Make("GameController", null, 0, 0, typeof(DataController), typeof(GameController), typeof(Spawner), typeof(AnalyticsManager));
        // The four components share one object, so each GetComponent here finds the one just
        // added.
        GameController game = s.game = controller.GetComponent<GameController>();
        game.dataController = controller.GetComponent<DataController>();
        game.mainCamera = camera.GetComponent<Camera>();

        // A solid (non-trigger) collider of radius 0.3, tagged Player.
        GameObject player = Collide(Make("Player", null, 0, 1, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PlayerController)), "Player", 0.3f, false);
        player.transform.localScale = Vector3.one * 0.3f;
        player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        camera.GetComponent<CameraFollow>().player = player;
        // One PlayerController is reached through both game.playerController and Scene.player,
        // which Status reads.
        PlayerController pc = game.playerController = s.player = player.GetComponent<PlayerController>();
        pc.dragTime = 0.1f;
        pc.fireRate = 0.25f;
        pc.captain = Make("Captain", player, 0, 0, typeof(SpriteRenderer));
        pc.shotSpawnL = Make("ShotSpawnL", player, -0.6f, 1).transform;
        pc.shotSpawnR = Make("ShotSpawnR", player, 0.6f, 1).transform;
        pc.jetpackL = Make("JetpackL", player, -0.5f, -1, typeof(ParticleSystem), typeof(AudioSource)).GetComponent<ParticleSystem>();
        pc.jetpackR = Make("JetpackR", player, 0.5f, -1, typeof(ParticleSystem), typeof(AudioSource)).GetComponent<ParticleSystem>();
        pc.jetPackSourceL = pc.jetpackL.GetComponent<AudioSource>();
        pc.jetPackSourceR = pc.jetpackR.GetComponent<AudioSource>();
        // Instantiate copies only the shot's own active flag, so a copy placed under an active
        // parent runs while this original, under the inactive root, never does.
        pc.shot = Collide(Make("Shot", prefabs, 0, 0, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Bullet)), "Untagged", 0.1f, true);
        Bullet bullet = pc.shot.GetComponent<Bullet>();
        bullet.speed = 16;
        // Instantiate points a copy's rb at the copy's own Rigidbody2D, since that body lies
        // inside the cloned object.
        bullet.rb = pc.shot.GetComponent<Rigidbody2D>();
        bullet.rb.gravityScale = 0;
        // Hidden only after wiring; while inactive, none of its behaviours gets Awake, Start or
        // Update, so the player sits out the first frame and Status shows it as gone.
        Hide(player);

        GameObject canvas = Make("Canvas", null, 0, 0, typeof(MenuController));
        MenuController menu = game.menuController = s.menu = canvas.GetComponent<MenuController>();
        menu.shotContainer = Make("Shots", null);
        menu.StoryBoardPanel = Hide(Make("StoryBoard", canvas, 0, 0, typeof(StoryBoard)));
        s.storyBoard = menu.StoryBoardPanel.GetComponent<StoryBoard>();
        s.storyBoard.chapters = Enumerable.Range(1, 3).Select(i => Hide(Make("Chapter " + i, menu.StoryBoardPanel))).ToArray();
        s.storyBoard.continueButton = Hide(Make("Continue", menu.StoryBoardPanel));
        menu.TutorialPanel = Hide(Make("Tutorial", canvas));
        // The GameObject constructor makes the RectTransform the object's Transform, so
        // SwipeToShoot's transform is a RectTransform.
        game.swipeToShoot = Make("Hand", menu.TutorialPanel, 65.5f, 0, typeof(RectTransform), typeof(SwipeToShoot)).GetComponent<SwipeToShoot>();
        // The one panel Build leaves active, so at build time only the start button passes the
        // shown check in Run.
        menu.StartPanel = Make("Start", canvas);
        menu.startPanelTrain = Make("StartTrain", menu.StartPanel, -550, 0);
        menu.startPageCaptain = Make("StartCaptain", menu.StartPanel, 0, -174);
        menu.startButton = Make("StartButton", menu.StartPanel, 0, -600, typeof(Image), typeof(Button));
        menu.startButtonOn = new Sprite { name = "start on" };
        menu.startButtonOff = new Sprite { name = "start off" };
        menu.startButton.GetComponent<Button>().image = menu.startButton.GetComponent<Image>();
        // The button starts with the off sprite; both sprites are named placeholders.
        menu.startButton.GetComponent<Image>().sprite = menu.startButtonOff;
        menu.InGamePanel = Hide(Make("InGame", canvas));
        menu.LevelUpPanel = Hide(Make("LevelUp", canvas));
        menu.GameOverPanel = Hide(Make("GameOver", canvas));
        menu.levelUpEffect = Hide(Make("LevelUpEffect", menu.LevelUpPanel));
        menu.gameOverEffect = Hide(Make("GameOverEffect", menu.GameOverPanel));
        // Label makes a Text child showing "0", so Status prints 0 for each text until a script
        // writes it.
        menu.currentLevel = Label(canvas, "CurrentLevel");
        menu.nextLevel = Label(canvas, "NextLevel");
        menu.highScoreText = Label(menu.StartPanel, "HighScore");
        menu.inGameScoreText = Label(menu.InGamePanel, "Score");
        menu.clearedLevel = Label(menu.LevelUpPanel, "ClearedLevel");
        menu.levelUpScoreText = Label(menu.LevelUpPanel, "LevelUpScore");
        menu.gameOverScoreText = Label(menu.GameOverPanel, "GameOverScore");
        menu.levelProcess = Make("LevelProcess", menu.InGamePanel, 0, 0, typeof(Slider)).GetComponent<Slider>();
        menu.explositonPrefab = Make("Explosion", prefabs, 0, 0, typeof(SpriteRenderer));
        s.panels = new[] { menu.StoryBoardPanel, menu.TutorialPanel, menu.StartPanel, menu.InGamePanel, menu.LevelUpPanel, menu.GameOverPanel };

        Spawner spawner = game.spawner = s.spawner = controller.GetComponent<Spawner>();
        // The ground platform starts hidden, at local y -1.
        spawner.groundPlatform = Hide(Make("Ground", null, 0, -1, typeof(SpriteRenderer)));
        spawner.wallContainer = Make("Walls", null).transform;
        spawner.cloudContainer = Make("Clouds", null).transform;
        spawner.topPlatformContainer = Make("TopPlatform", null).transform;
        spawner.barrelContainer = Make("Barrels", null).transform;
        spawner.diggerContainer = Make("Diggers", null).transform;
        spawner.cloudSprites = Enumerable.Range(1, 3).Select(i => new Sprite { name = "cloud " + i }).ToArray();
        spawner.waveSprites = Enumerable.Range(1, 3).Select(i => new Sprite { name = "wave " + i }).ToArray();
        spawner.cloudPrefab = Make("Cloud", prefabs, 0, 0, typeof(SpriteRenderer), typeof(CloudController));
        spawner.wavePrefab = Make("Wave", prefabs, 0, 0, typeof(SpriteRenderer));
        // Walls at half scale put a gate's enemy 1.5 units in from its wall, where the bullets reach.
        spawner.wallPrefabs = new[] { Wall(prefabs, "Wall A"), Wall(prefabs, "Wall B") };
        spawner.wallStartPrefab = Wall(prefabs, "WallStart");
        spawner.wallEndPrefab = Wall(prefabs, "WallEnd");
        // The rock is a solid collider tagged Spike, while the barrel, digger, enemy body and
        // train are triggers.
        spawner.obstacleRockPrefabs = new[] { Collide(Make("Rock", prefabs, 0, 0, typeof(SpriteRenderer)), "Spike", 0.4f, false) };
        spawner.tntBarrelPrefab = Collide(Make("TNT", prefabs, 0, 0, typeof(SpriteRenderer), typeof(Barrel)), "Tnt", 0.4f, true);
        s.digger = Collide(Make("Digger", prefabs, 0, 0, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Digger)), "Digger", 0.25f, true);
        // The digger's body field is private, so reflection fills it; GetField gives null and this
        // line throws if no instance field is named rb2d. Copies then get their own body, as the
        // shot does.
        typeof(Digger).GetField("rb2d", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s.digger.GetComponent<Digger>(), s.digger.GetComponent<Rigidbody2D>());
        // An empty gate whose Enemy child carries its collider on a further child, EnemyBody,
        // tagged Enemy.
        spawner.gatePrefab = Make("Gate", prefabs);
        GameObject enemy = Make("Enemy", spawner.gatePrefab, 0, 0, typeof(SpriteRenderer), typeof(Enemy));
        // enemyWeapon points outside the gate, so every copy of the gate keeps pointing at the one
        // Digger prefab.
        enemy.GetComponent<Enemy>().enemyWeapon = s.digger;
        Collide(Make("EnemyBody", enemy), "Enemy", 0.3f, true);
        spawner.telpherPrefab = Make("Telpher", prefabs, 0, 0, typeof(Telpher));
        spawner.trainPrefab = Collide(Make("Train", prefabs, 0, 0, typeof(SpriteRenderer), typeof(Train)), "Train", 0.5f, true);
        spawner.trainPrefab.GetComponent<Train>().trainSpeed = 1;
        spawner.finishLinePrefab = Make("FinishLine", prefabs, 0, 0, typeof(SpriteRenderer));

        // One frame: Awake, then Start, then Update for behaviours on active objects, so Build
        // returns at game time 1/60 s and the first Status reports t=0.02.
        Engine.Frame();
        return s;
    }

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // parent?.transform passes null for a root object.
        go.transform.SetParent(parent?.transform);
        // Coordinates are local, so a child sits relative to its parent.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Returns its argument so it can wrap Make inline.
    /// </summary>
    static GameObject Hide(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static GameObject Collide(GameObject go, string tag, float radius, bool trigger)
    {
        Collider2D collider = go.AddComponent<Collider2D>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        go.tag = tag;
        return go;
    }

    static GameObject Wall(GameObject prefabs, string name)
    {
        // Walls are solid, tagged Border, with radius 1 before the half scale.
        GameObject wall = Collide(Make(name, prefabs, 0, 0, typeof(SpriteRenderer), typeof(GateSpawner)), "Border", 1, false);
        wall.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        return wall;
    }

    static Text Label(GameObject parent, string name)
    {
        Text text = Make(name, parent, 0, 0, typeof(Text)).GetComponent<Text>();
        text.text = "0";
        return text;
    }

    /// <summary>Active, and neither it nor a parent scaled to zero.</summary>
    static bool Shown(GameObject go)
    {
        // Walks from the object up to the root. An object whose x and y scale are both zero counts
        // as hidden though active, e.g. a panel tweened to (0, 0, 1); a zero on one axis alone
        // does not hide it.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.localScale.x == 0 && t.localScale.y == 0)
            {
                return false;
            }
        }
        // activeInHierarchy is also false for destroyed objects and those under an inactive
        // parent.
        return go.activeInHierarchy;
    }

    /// <summary>Runs one command of the player's and gives what the host prints for it.</summary>
    public string Run(string command)
    {
        // Empty entries are dropped, so repeated spaces are allowed; an empty command has no
        // words[0] and gets the usage text.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                // Each name pairs the object that must be shown with the method a click calls;
                // next and replay use their whole panel as the button, and an unknown name throws
                // FormatException.
                case "click":
                    (GameObject button, Action click) = words[1] switch
                    {
                        "start" => (menu.startButton, new Action(menu.StartButtonChangeImage)),
                        "continue" => (storyBoard.continueButton, new Action(menu.CloseStoryBoard)),
                        "next" => (menu.LevelUpPanel, new Action(game.NextLevel)),
                        "replay" => (menu.GameOverPanel, new Action(game.Replay)),
                        _ => throw new FormatException()
                    };
                    // A hidden button calls nothing and reports why, along with the unchanged
                    // status.
                    if (!Shown(button))
                    {
                        return "the " + words[1] + " button is not shown\n" + Status();
                    }
                    click();
                    break;
                case "hold":
                    // The pointer sits halfway up the screen at the pixel x in the third word;
                    // e.g. hold 0.5 540 presses at the screen centre for 30 frames.
                    Input.mousePosition = new Vector3(Number(words[2]), Screen.height / 2f, 0);
                    Play(Number(words[1]), true);
                    break;
                case "wait":
                    Play(Number(words[1]), false);
                    break;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            return "commands: click start|continue|next|replay, hold SECONDS X, wait SECONDS, quit";
        }
        return Status();
    }

    /// <summary>
    /// Invariant culture takes a dot as the decimal point, so 0.5 parses in any locale and 0,5 does
    /// not.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Play(float seconds, bool held)
    {
        Input.mouseButtonHeld = held;
        // Frames are seconds times 60, rounded: wait 1 runs 60 frames, wait 0.01 runs one, wait
        // 0.005 none.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Frame();
        }
        // Released afterwards, so a later wait runs with the button up.
        Input.mouseButtonHeld = false;
    }

    /// <summary>Game time, the panels shown, the texts, the progress bar and the player.</summary>
    public string Status()
    {
        Vector3 p = player.transform.position;
        // gone covers a player that is inactive, under an inactive parent, or destroyed.
        string where = player.gameObject.activeInHierarchy ? FormattableString.Invariant($"({p.x:0.00}, {p.y:0.00})") : "gone";
        string shown = string.Join(",", panels.Where(Shown).Select(panel => panel.name));
        // Invariant formatting keeps the dot, with time and slider at two places.
        return FormattableString.Invariant($"t={Time.time:0.00} shown=[{shown}] level={menu.currentLevel.text} next={menu.nextLevel.text} score={menu.inGameScoreText.text} high={menu.highScoreText.text} slider={menu.levelProcess.value:0.00} player={where}");
    }
}
