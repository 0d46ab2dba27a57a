/*
 * Plays the game's scripts end to end. Each test calls Fresh, which wipes the engine's objects and
 * the saved PlayerPrefs, seeds the level, the high score and the story-board flag, and builds a
 * scene. The test then drives the scene with Run commands such as "click start", "wait 3" or "hold
 * 1 540" and checks the returned status line, transforms and PlayerPrefs, and, through Output, the
 * lines the SDK stubs print. The engine, PlayerPrefs and Console.Out are shared statics, so the
 * assembly attribute below turns off parallel runs; otherwise one test could see another's scene
 * or output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the game's own scripts in the scene that the example host builds.</summary>
public class GameTests
{
    /// <summary>
    /// Clears before building so nothing from an earlier test survives. The prefs are written
    /// before Scene.Build because the built scene reads them. With storyBoardSeen false the
    /// StoryBoard key stays absent, and the story board plays, as the first test shows.
    /// </summary>
    static Scene Fresh(int level = 1, int highScore = 0, bool storyBoardSeen = true)
    {
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        if (storyBoardSeen)
        {
            PlayerPrefs.SetString("StoryBoard", "true");
        }
        PlayerPrefs.SetInt("currentLevel", level);
        PlayerPrefs.SetInt("highScore", highScore);
        return Scene.Build();
    }

    /// <summary>
    /// Parents the copy under the wall container, so both Tree and Walls count it along with the
    /// spawner's own pieces.
    /// </summary>
    static GameObject Place(Scene s, GameObject prefab, float x, float y)
        => Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity, s.spawner.wallContainer);

    /// <summary>
    /// Every descendant of root, each one before its own subtree, with root itself left out. For
    /// root &gt; A &gt; B this gives A, then B.
    /// </summary>
    static IEnumerable<Transform> Tree(Transform root) => root.Cast<Transform>().SelectMany(t => Tree(t).Prepend(t));

    /// <summary>
    /// Counts only direct children of the wall container, not the pieces nested inside them.
    /// </summary>
    static int Walls(Scene s) => s.spawner.wallContainer.Cast<Transform>().Count();

    /// <summary>An enemy above the player's right-hand shots, then a second of climbing and firing.</summary>
    static GameObject ShootEnemy(Scene s)
    {
        GameObject gate = Place(s, s.spawner.gatePrefab, 0.5f, 9);
        s.Run("hold 1 540");
        return gate;
    }

    /// <summary>
    /// Console.Out is swapped so the stubs' Console.WriteLine calls land in the buffer. The finally
    /// block puts the real writer back even when play throws, so later tests still print normally.
    /// </summary>
    static string Output(Action play)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            play();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// The group takes only digits and dots. A missing event leaves it empty, and float.Parse then
    /// throws. InvariantCulture reads the dot as the decimal point whatever the machine's culture.
    /// </summary>
    static float Logged(string output, string name)
        => float.Parse(Regex.Match(output, "GameAnalytics.NewDesignEvent " + name + " = ([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

    [Fact]
    public void FirstLaunchPlaysTheStoryBoardThenContinueOpensTheStartPage()
    {
        Scene s = Fresh(storyBoardSeen: false);
        Assert.Contains("the continue button is not shown", s.Run("click continue"));
        s.Run("wait 3");
        // Three seconds in, only two chapters are showing, and the seen flag is not saved until
        // every chapter is up.
        Assert.Equal(2, s.storyBoard.chapters.Count(c => c.activeSelf));
        Assert.False(PlayerPrefs.HasKey("StoryBoard"));
        s.Run("wait 3");
        Assert.All(s.storyBoard.chapters, c => Assert.True(c.activeSelf));
        Assert.True(PlayerPrefs.HasKey("StoryBoard"));
        s.Run("click continue");
        Assert.Contains("shown=[Start]", s.Run("wait 0.5"));
    }

    [Fact]
    public void StartPageMovesTheTrainAndCaptainAndShowsTheSavedProgress()
    {
        Scene s = Fresh(level: 3, highScore: 300);
        // The status reports the next level as the saved level plus one, here 3 then 4.
        Assert.Contains("shown=[Start] level=3 next=4 score=0 high=300", s.Run("wait 0.5"));
        Assert.InRange(s.menu.startPageCaptain.transform.localPosition.y, -160, -140);
        s.Run("wait 4.5");
        Assert.InRange(s.menu.startPanelTrain.transform.localPosition.x, -50, 50);
    }

    [Fact]
    public void StartTogglesTheButtonShowsTheTutorialOnAFirstPlayAndBuildsTheLevel()
    {
        Scene s = Fresh();
        Assert.Contains("shown=[Tutorial,InGame]", s.Run("click start"));
        Assert.Same(s.menu.startButtonOn, s.menu.startButton.GetComponent<Image>().sprite);
        // Level 1 builds 6 walls with the finish at height 30. The level 2 case below builds 10
        // walls with the finish at 52.
        Assert.Equal(6, Walls(s));
        Assert.Equal(30, s.game.levelCompletePositionY);

        s = Fresh(level: 2);
        // Marks the tutorial as done, so this start opens the game page alone.
        PlayerPrefs.SetString("Tutorial", "true");
        Assert.Contains("shown=[InGame]", s.Run("click start"));
        Assert.Equal(10, Walls(s));
        Assert.Equal(52, s.game.levelCompletePositionY);
    }

    [Fact]
    public void LevelOneIsBareAndAHighLevelHasGatesRocksAndBarrelsNeverOnTwoPairsInARow()
    {
        Scene s = Fresh();
        s.Run("click start");
        // On level 1 no enemy, telpher or spike sits anywhere in the wall tree, and no barrel is
        // spawned.
        Assert.DoesNotContain(Tree(s.spawner.wallContainer), t => t.GetComponent<Enemy>() != null || t.GetComponent<Telpher>() != null || t.tag == "Spike");
        Assert.Empty(s.spawner.barrelContainer);

        s = Fresh(level: 10);
        s.Run("click start");
        Assert.Contains(Tree(s.spawner.wallContainer), t => t.GetComponent<Enemy>() != null);
        Assert.Contains(Tree(s.spawner.wallContainer), t => t.tag == "Spike");
        List<float> barrels = s.spawner.barrelContainer.Cast<Transform>().Select(t => t.position.y).OrderBy(y => y).ToList();
        // With those offsets, barrels on neighbouring pairs are at most 10.75 + 2 + 3 = 15.75
        // apart. Every gap above 16 therefore means no two consecutive pairs both got a barrel.
        Assert.NotEmpty(barrels);
        // A barrel lies within 2 below and 3 above its pair, and pairs are 10.75 apart.
        Assert.All(barrels.Zip(barrels.Skip(1)), pair => Assert.True(pair.Second - pair.First > 16));
    }

    [Fact]
    public void HoldingClimbsAndSteersWithinTheWallsAndLettingGoSinksNoLowerThanTheGround()
    {
        Scene s = Fresh();
        Transform player = s.player.transform;
        s.Run("click start");
        s.Run("wait 20");
        // After 20 idle seconds the player rests on the ground at about y -0.31.
        Assert.InRange(player.position.y, -0.32f, -0.3f);
        // The second number steers: 1080 carries the player right and tilts it to about 338
        // degrees, 0 carries it left to about 22, and 540 climbs straight.
        s.Run("hold 1 1080");
        Assert.InRange(player.position.y, 2.5f, 2.8f);
        Assert.InRange(player.position.x, 1.8f, 2f);
        Assert.InRange(player.rotation.eulerAngles.z, 337, 339);
        Assert.InRange(s.game.mainCamera.transform.position.y, 3.5f, 4.8f);
        s.Run("hold 1 0");
        Assert.InRange(player.position.x, -2f, -1.8f);
        Assert.InRange(player.rotation.eulerAngles.z, 21, 23);
        // The jet still shows 100 particles just after the hold ends and drops to none within half
        // a second.
        Assert.Equal(100, s.player.jetpackL.maxParticles);
        s.Run("wait 0.5");
        Assert.Equal(0, s.player.jetpackL.maxParticles);
    }

    [Fact]
    public void TwinShotsRemoveAnEnemyForAHundredAndSaveTheBeatenHighScore()
    {
        Scene s = Fresh(highScore: 50);
        s.Run("click start");
        // A twentieth of a second of holding fires exactly one pair of shots, both at the same
        // height.
        s.Run("hold 0.05 540");
        Transform[] shots = s.menu.shotContainer.transform.Cast<Transform>().ToArray();
        Assert.Equal(2, shots.Length);
        Assert.Equal(shots[0].position.y, shots[1].position.y);
        GameObject gate = ShootEnemy(s);
        // The gate loses its enemy child once the shots reach it.
        Assert.Empty(gate.transform);
        Assert.Contains("score=100", s.Status());
        // 100 beats the seeded 50, so it is saved at once.
        Assert.Equal(100, PlayerPrefs.GetInt("highScore"));
    }

    [Theory]
    [InlineData("train")]
    [InlineData("digger")]
    [InlineData("barrel")]
    [InlineData("rock")]
    public void WhatMeetsThePlayerExplodesItAndTheGameOverPanelFollows(string obstacle)
    {
        Scene s = Fresh();
        s.Run("click start");
        GameObject prefab = obstacle switch
        {
            "train" => s.spawner.trainPrefab,
            "digger" => s.digger,
            "barrel" => s.spawner.tntBarrelPrefab,
            _ => s.spawner.obstacleRockPrefabs[0]
        };
        // (0, 1) is where the player starts, as the replay test's final position shows, so the
        // obstacle lands on the player.
        Place(s, prefab, 0, 1);
        string status = s.Run("wait 1.5");
        Assert.Contains("player=gone", status);
        // The player is gone within 1.5 seconds, but the game-over panel only shows during the
        // following second.
        Assert.DoesNotContain("GameOver", status);
        Assert.Contains("GameOver]", s.Run("wait 1"));
        Assert.Equal("0", s.menu.gameOverScoreText.text);
    }

    [Fact]
    public void ClimbingToTheFinishLevelsUpAndNextBuildsTheNextLevel()
    {
        Scene s = Fresh();
        s.Run("click start");
        Assert.Contains("shown=[LevelUp] level=2 next=3 score=100", s.Run("hold 10 540"));
        Assert.Equal("1", s.menu.clearedLevel.text);
        Assert.Equal("100", s.menu.levelUpScoreText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
        // Levelling up also saves the tutorial flag.
        Assert.True(PlayerPrefs.HasKey("Tutorial"));
        s.Run("wait 2");
        Assert.InRange(s.player.transform.position.y, 50, 50.1f);
        Assert.Contains("shown=[InGame]", s.Run("click next"));
        s.Run("wait 0.1");
        Assert.Equal(10, Walls(s));
        Assert.Equal(52, s.game.levelCompletePositionY);
        Assert.True(s.game.gameActive);
        // After Next the player is back near y 1, down from about 50 at the finish.
        Assert.InRange(s.player.transform.position.y, 0.9f, 1);
    }

    [Fact]
    public void ReplayClearsTheScoreAndPutsThePlayerBack()
    {
        Scene s = Fresh();
        s.Run("click start");
        ShootEnemy(s);
        // The train is placed right on the player to end the run.
        Place(s, s.spawner.trainPrefab, s.player.transform.position.x, s.player.transform.position.y);
        s.Run("wait 3");
        Assert.Contains("shown=[InGame,GameOver]", s.Status());
        string status = s.Run("click replay");
        Assert.Contains("shown=[InGame] level=1 next=2 score=0 high=100", status);
        // Replay puts the player back at the start point (0, 1).
        Assert.EndsWith("player=(0.00, 1.00)", status);
        Assert.True(s.game.gameActive);
    }

    [Fact]
    public void SavedLevelAndHighScoreAreReadByTheNextScene()
    {
        Scene s = Fresh();
        s.Run("click start");
        s.Run("hold 10 540");
        // Only the objects are cleared, not PlayerPrefs, so the new scene reads the saved level 2
        // and high score 100.
        Engine.Clear();
        Assert.Contains("shown=[Start] level=2 next=3 score=0 high=100", Scene.Build().Status());
    }

    [Fact]
    public void ResetPlayerPrefsErasesTheSavedData()
    {
        Fresh(level: 5, highScore: 300);
        PlayerPrefs.Save();
        Engine.Clear();
        // reset erases the saved keys, so the defaults come back and the story board plays again.
        Assert.Contains("shown=[StoryBoard] level=1 next=2 score=0 high=0", Scene.Build(reset: true).Status());
    }

    [Fact]
    public void AnalyticsReportStartLevelUpGameOverAndQuitWithDurationsInGameSeconds()
    {
        Scene s = Fresh();
        string output = Output(() =>
        {
            s.Run("click start");
            s.Run("hold 10 540");
            s.Run("click next");
            s.Run("wait 0.5");
            Place(s, s.spawner.trainPrefab, s.player.transform.position.x, s.player.transform.position.y);
            s.Run("wait 3");
            // Quit runs inside the capture, so anything logged on quitting is caught as well.
            Engine.Quit();
        });
        Assert.Contains("GameAnalytics.NewDesignEvent Session Start = 1", output);
        Assert.Contains("GameAnalytics.NewProgressionEvent Start 1 score 0", output);
        Assert.Contains("GameAnalytics.NewProgressionEvent Complete 1 score 100", output);
        Assert.Contains("FB.LogAppEvent Level Completed = 1", output);
        Assert.Contains("GameAnalytics.NewProgressionEvent Fail 2 score 100", output);
        Assert.InRange(Logged(output, "Session Duration"), 12.4f, 12.6f);
        Assert.Contains("FB.LogAppEvent Game End = 1", output);
        // About 13.5 is the 10 + 0.5 + 3 seconds the script runs.
        Assert.InRange(Logged(output, "Fail Duration"), 13.4f, 13.6f);
    }

    [Theory]
    [InlineData(1, -3, 7, 9)]
    [InlineData(-1, 6, 13, 15)]
    public void TrainIsRemovedPastTheFarEdge(int direction, float x, float stillThere, float gone)
    {
        Scene s = Fresh();
        Train train = Place(s, s.spawner.trainPrefab, x, 20).GetComponent<Train>();
        // The coroutine gets the direction separately, so the flag is set to match it.
        train.leftToRight = direction == 1;
        train.StartCoroutine("TrainMove", direction);
        s.Run("wait " + stillThere);
        Assert.True(train != null);
        s.Run("wait " + (gone - stillThere));
        // A destroyed train compares equal to null here.
        Assert.True(train == null);
    }

    [Theory]
    [InlineData(-2)]
    [InlineData(2)]
    public void CloudWrapsToTheOtherSideBeyondTheScreenEdge(float side)
    {
        Scene s = Fresh();
        GameObject cloud = Object.Instantiate(s.spawner.cloudPrefab, new Vector3(side, 0, 0), Quaternion.identity, s.spawner.cloudContainer);
        cloud.GetComponent<CloudController>().StartCoroutine("ParalaxRoutine", 0f);
        s.Run("wait 11");
        // Multiplying by the sign lets one range check both cases: the cloud ends 3 to 4 units out
        // on the side it started from.
        Assert.InRange(cloud.transform.position.x * Math.Sign(side), 3, 4);
    }

    [Fact]
    public void CloudsAndWavesNeverRepeatASpriteInARow()
    {
        Scene s = Fresh(level: 5);
        s.Run("click start");
        foreach (string kind in new[] { "Cloud", "Wave" })
        {
            Sprite[] sprites = s.spawner.cloudContainer.Cast<Transform>().Where(t => t.gameObject.name.StartsWith(kind)).Select(t => t.GetComponent<SpriteRenderer>().sprite).ToArray();
            Assert.True(sprites.Length > 40);
            // Neighbours are taken in container order, which is spawn order.
            Assert.All(sprites.Zip(sprites.Skip(1)), pair => Assert.NotSame(pair.First, pair.Second));
        }
    }

    [Fact]
    public void GatesOnTheLeftWallAreMirroredSoTheirEnemiesThrowTowardTheMiddle()
    {
        Scene s = Fresh(level: 2);
        s.Run("click start");
        s.Run("wait 0.1");
        Enemy[] enemies = Tree(s.spawner.wallContainer).Select(t => t.GetComponent<Enemy>()).Where(e => e != null).ToArray();
        Assert.NotEmpty(enemies);
        // An enemy counts as right-side exactly when its gate hangs under a wall object named
        // RightWall.
        Assert.All(enemies, e => Assert.Equal(e.transform.parent.parent.gameObject.name.StartsWith("RightWall"), e.rightSide));
        Assert.All(enemies, e => Assert.InRange(Math.Abs(e.transform.position.x), 1, 2));
    }
}
