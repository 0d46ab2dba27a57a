/*
 * UI hub holding panels, texts, sprites and start-page animations. GameController calls the
 * Open/Close pairs to switch between in-game, level-up and game-over panels. Score, highscore and
 * level texts are copied from DataController and PlayerController only when each method runs. The
 * start-page animations are looping coroutines started by name, so GameController can start them
 * too, and they run while their object is active in the hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public GameObject shotContainer;
    public GameObject StoryBoardPanel;
    public GameObject TutorialPanel;
    public GameObject StartPanel;



    public GameObject InGamePanel;
    public GameObject LevelUpPanel;
    public GameObject GameOverPanel;

    public GameObject startPanelTrain;
    public GameObject startPageCaptain;
    public GameObject startButton;

    public GameObject gameOverEffect;
    public GameObject levelUpEffect;
    public GameObject explositonPrefab;


    public Sprite startButtonOn;
    public Sprite startButtonOff;

    public Text currentLevel;
    public Text nextLevel;
    public Text clearedLevel;

    public Text inGameScoreText;
    public Text gameOverScoreText;
    public Text levelUpScoreText;
    public Text highScoreText;

    public Slider levelProcess;

    private void Awake()
    {
        // Without the StoryBoard key, the story panel replaces the start panel until
        // CloseStoryBoard. This class never writes that key.
        if(!PlayerPrefs.HasKey("StoryBoard"))
        {
            StartPanel.SetActive(false);
            StoryBoardPanel.SetActive(true);
        }
    }

    public void CloseStoryBoard()
    {
        // The panel is scaled to zero, not deactivated, so it stays active but invisible.
        StoryBoardPanel.transform.DOScale(Vector3.zero, 0.2f);
        StartPanel.SetActive(true);
        // If the start-page objects were inactive when GameController.Start launched these loops,
        // those loops ended at once. They are launched again here.
        StartCoroutine("StartPageTrainAnimation");
        StartCoroutine("StartCaptainAnimation");

    }
    public void StartGame()
    {

        StartPanel.SetActive(false);
        InGamePanel.gameObject.SetActive(true);
        UpdateLevelProcessBar();
        GameController.ins.playerController.transform.gameObject.SetActive(true);

    }

    public void OpenLevelUp()
    {
        // The score is copied once when the panel opens; later score changes do not reach this
        // text.
        levelUpScoreText.text = GameController.ins.dataController.score.ToString();
        InGamePanel.SetActive(false);
        LevelUpPanel.SetActive(true);
        levelUpEffect.SetActive(true);
    }

    public void CloseLevelUp()
    {
        levelUpEffect.SetActive(false);
        LevelUpPanel.SetActive(false);
        InGamePanel.SetActive(true);
    }

    public void OpenGameOver()
    {

        gameOverScoreText.text = GameController.ins.dataController.score.ToString();
        GameOverPanel.SetActive(true);
        gameOverEffect.SetActive(true);
    }

    public void CloseGameOver()
    {

        gameOverEffect.SetActive(false);
        GameOverPanel.SetActive(false);

    }
    /// <summary>
    /// The text is set before the first yield, so it changes as soon as the coroutine starts.
    /// </summary>
    IEnumerator UpdateScore(int scoreValue)
    {
        inGameScoreText.text = scoreValue.ToString();
        yield return new WaitForFixedUpdate();
    }

    public void UpdateHighscore()
    {
        highScoreText.text = GameController.ins.dataController.highscore.ToString();

    }

    public void UpdateLevelProcessBar()
    {
        currentLevel.text = GameController.ins.dataController.currentLevel.ToString();
        // The next-level label is always the current level plus one, e.g. 3 shows 4.
        nextLevel.text = (GameController.ins.dataController.currentLevel + 1).ToString() ;
        // Progress is player Y divided by the completion height, e.g. Y 25 with a target of 100
        // gives 0.25. The Slider clamps the value to its range.
        levelProcess.value = GameController.ins.playerController.CalculateLevelProcess();

    }

    IEnumerator StartPageTrainAnimation()
    {
        while (startPanelTrain.activeInHierarchy)
        {
            // Both tweens are queued at once. The first moves to X 576 over 10 s. The second waits
            // 12 s, then moves back to -550 over 10 s and ends at 22 s, inside the 25 s wait
            // before the next cycle.
            startPanelTrain.transform.DOLocalMoveX(576 , 10f, false);
            startPanelTrain.transform.DOLocalMoveX(-550, 10f, false).SetDelay(12);

            yield return new WaitForSeconds(25f);
        }

        if(!startPanelTrain.activeInHierarchy)
        {
            StopCoroutine("StartPageTrainAnimation");
        }
    }

    IEnumerator StartCaptainAnimation()
    {
        while (startPageCaptain.activeInHierarchy)
        {
            // Up to -125 in the first second, then back to -174 in the next. The 2 s wait matches
            // the two tweens, so each cycle is one bob.
            startPageCaptain.transform.DOLocalMoveY(-125, 1f, false);
            startPageCaptain.transform.DOLocalMoveY(-174, 1f, false).SetDelay(1);
            yield return new WaitForSeconds(2f);
        }

        if (!startPageCaptain.activeInHierarchy)
        {
            StopCoroutine("StartCaptainAnimation");
        }
    }

   
    //For Start button onClick()
    public void StartButtonChangeImage()
    {
        // Toggles by comparing with startButtonOn. Any other sprite counts as off and becomes
        // startButtonOn.
        if (startButton.GetComponent<Button>().image.sprite == startButtonOn)
        {
            startButton.GetComponent<Button>().image.sprite = startButtonOff;
        }
        else
        {
            startButton.GetComponent<Button>().image.sprite = startButtonOn;
        }

        GameController.ins.StartGame();
    }

    public void ExplositionEffect(Vector3 explositonPosition )
    {
        // Spawned as a child of this menu object at the given world position.
        Instantiate(explositonPrefab, explositonPosition, new Quaternion(0, 0, 0, 0), transform);

    }
}
