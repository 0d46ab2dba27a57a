/*
 * Singleton hub that holds the other controllers and switches game state. StartGame builds the
 * level through CreatePlatforms and shows the in-game UI. The player reaching
 * levelCompletePositionY calls LevelUp, and an explosion ends in GameOver. NextLevel and Replay
 * clear the scene and reset the player. gameActive is the shared flag that Enemy and
 * PlayerController poll each frame before acting.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{
    static GameController _ins;
    public static GameController ins
    {
        get
        {
            return _ins;
        }
    }

    public DataController dataController;
    public MenuController menuController;
    public PlayerController playerController;
    public Spawner spawner;
    public SwipeToShoot swipeToShoot;
    public Camera mainCamera;
    public int levelCompletePositionY;
    public bool gameActive;
    public bool newHighscore;
    public int screenWidthX;

    private void Awake()
    {
        // Only the first instance registers. Every other script reaches this one through ins, so
        // it must be set in Awake before their Start or Update reads it.
        if (_ins == null)
        {
            _ins = this;
        }
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
        Vector3 screen = new Vector3(Screen.width, Screen.height, 0);
        print("screen" + screen.x);
        // Converting the top-right screen corner gives the world X of the right screen edge. It is
        // truncated to int, and PlayerController copies it into xBorder.
        Vector3 myWorld = Camera.main.ScreenToWorldPoint(screen);
        print("myWorld"+myWorld.x);

        screenWidthX = (int)myWorld.x;
        Debug.Log(screenWidthX + "Here screen width");
        menuController.UpdateLevelProcessBar();
        menuController.StartCoroutine("StartPageTrainAnimation");
        menuController.StartCoroutine("StartCaptainAnimation");
        menuController.UpdateHighscore();


    }


    public void CreatePlatforms()
    {
        // The formula reduces to 2 × level + 1. Level 1 gives 3 platforms and level 4 gives 9.
        dataController.platformCount = dataController.currentLevel + 2 + (dataController.currentLevel - 1);
        Debug.Log("Player at level " + dataController.currentLevel + " and platform number is " + dataController.platformCount);

        int i = 0;
        // Each pass spawns a wall, cloud and wave set. The ending is created when the incremented
        // i equals count - 1. With 3 platforms it comes after the second set and before the third.
        while (i < dataController.platformCount)
        {
            spawner.groundPlatform.SetActive(true);
            spawner.WallSpawn();
            spawner.CloudSpawn();
            spawner.WaveSpawn();
            i++;

            if(i == dataController.platformCount -1)
            {
                spawner.CreatePlatformEnding();
            }
            
        }
        // If a level-up or game-over panel is still open when platforms are built, that panel is
        // closed and play is marked active.
        if (menuController.LevelUpPanel.activeInHierarchy)
        {

            menuController.CloseLevelUp();
            gameActive = true;
        }

        if (menuController.GameOverPanel.activeInHierarchy)
        {
            menuController.CloseGameOver();
            gameActive = true;
        }


    }

    public void StartGame()
    {
        gameActive = true;

        // first starting game we are options and firing tutorial.
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            // The Tutorial key is only checked here; this class never writes it.
            menuController.TutorialPanel.SetActive(true);
        }
        CreatePlatforms();
        menuController.StartGame();
        AnalyticsManager.ins.SendSessionStart();
    }  

    public void LevelUp()
    {
        // Clearing gameActive first stops player input, the enemy firing loops and the completion
        // check. This keeps LevelUp from running again on the next frame.
        gameActive = false;

        if(menuController.TutorialPanel.activeInHierarchy)
        {
            swipeToShoot.StopCoroutine("SwipeMovement");
            menuController.TutorialPanel.SetActive(false);
        }

        // Player will be smash up and then will be respawn and game button has been visible.

        playerController.transform.DORotate(Vector3.zero, 0.1f);

        // The rise is tagged by id so that NextLevel and Replay can kill it before they reset the
        // player's position.
        playerController.transform.DOMoveY(playerController.transform.position.y + 20f, 2f, false).SetId("LevelUpMove");


        dataController.LevelUp();
        
        menuController.OpenLevelUp();
        

    }

    /// <summary>
    /// Started on this object by PlayerController after the explosion. It waits one more second
    /// before the game-over panel opens.
    /// </summary>
    IEnumerator LateGameOver()
    {
        yield return new WaitForSeconds(1f);
        GameOver();
        
    }
    public void GameOver()
    {
        gameActive = false;
        if (menuController.TutorialPanel.activeInHierarchy)
        {
            swipeToShoot.StopCoroutine("SwipeMovement");
            menuController.TutorialPanel.SetActive(false);
        }
        menuController.OpenGameOver();

        // newHighscore is not set in this class. The highscore text is refreshed only when another
        // script has raised the flag.
        if (newHighscore)
        {
            menuController.UpdateHighscore();
        }

        AnalyticsManager.ins.SendSessionEnd();
    }
    
    //level completed player button
    public void NextLevel()
    {
        DOTween.Kill("LevelUpMove");
        playerController.ResetPlayer();
        spawner.DeleteEnvironment();
        menuController.UpdateLevelProcessBar();
    }
  

    // gameover panel -> replay player button
    public void Replay()
    {
        // Unlike NextLevel, Replay also resets score values, re-enables the player that the
        // explosion hid and starts a new analytics session.
        DOTween.Kill("LevelUpMove");
        dataController.ResetScoreValues();
        playerController.ResetPlayer();
        menuController.UpdateLevelProcessBar();
        playerController.transform.gameObject.SetActive(true);
        spawner.DeleteEnvironment();
        AnalyticsManager.ins.SendSessionStart();
    }
}
