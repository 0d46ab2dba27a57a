/*
 * Keeps the current level, score and highscore, and persists the level and highscore in
 * PlayerPrefs. Start loads the saved values. AddScore and ResetScoreValues push the score to the
 * menu through its UpdateScore coroutine. LevelUp records the finished level before advancing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class DataController : MonoBehaviour
{
    public int currentLevel;
    public int platformCount;
    public int score;
    public int coinCount;
    public int highscore;
    public void Start()
    {
        LoadPlayerProgress();
    }
    public void LoadPlayerProgress()
    {
        // set the level we are on
        LoadLevelInfo();
    }

    void LoadLevelInfo() {
        if (PlayerPrefs.HasKey("currentLevel"))
        {
            currentLevel = PlayerPrefs.GetInt("currentLevel");
        }
        else
        {
            // A first run starts at level 1 and saves it; highscore stays 0 when no key exists.
            currentLevel = 1;
            PlayerPrefs.SetInt("currentLevel", currentLevel);
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.HasKey("highScore"))
        {
            highscore = PlayerPrefs.GetInt("highScore");
        }
    }

    public void AddScore(int scoreValue)
    {
        Debug.Log("<color=red>scoreValue</color>" + scoreValue);
        score += scoreValue;

        // The highscore is saved as soon as it is beaten, and newHighscore is flagged on the game
        // controller.
        if (score > highscore)
        {
            highscore = score;
            PlayerPrefs.SetInt("highScore", highscore);
            PlayerPrefs.Save();
            GameController.ins.newHighscore = true;
        }
        GameController.ins.menuController.StartCoroutine("UpdateScore", score);
    }

    public void LevelUp()
    {
        // The cleared label and the analytics event use the level before the increment; the
        // progress bar updates after it.
        GameController.ins.menuController.clearedLevel.text = currentLevel.ToString();
        AnalyticsManager.ins.SendLevelComplete(currentLevel);
        currentLevel++;
        PlayerPrefs.SetInt("currentLevel", currentLevel);
        PlayerPrefs.Save();
        GameController.ins.menuController.UpdateLevelProcessBar();
        if (!PlayerPrefs.HasKey("Tutorial") && currentLevel>1) {
            PlayerPrefs.SetString("Tutorial", "true");
            PlayerPrefs.Save();
        }
    }

    public void ResetScoreValues() {
        score = 0;
        GameController.ins.menuController.StartCoroutine("UpdateScore", score);

    }
}
