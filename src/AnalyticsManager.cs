/*
 * Reports gameplay analytics to GameAnalytics and the Facebook SDK, and starts a Branch session
 * for deep links. Awake sets the shared instance and initializes both SDKs. The session-start
 * event is sent from the Facebook init callback, so it goes out only after that init succeeds.
 * Durations are differences of Time.timeSinceLevelLoad against two stored marks, and each mark is
 * reset after its end event. Event methods read level and score from
 * GameController.ins.dataController, so that controller must exist before they run.
 */
using Facebook.Unity;
using GameAnalyticsSDK;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance to run Awake; later instances leave it unchanged but still
    /// initialize the SDKs.
    /// </summary>
    private static AnalyticsManager _ins;

    public static AnalyticsManager ins {
        get {
            return _ins;
        }
    }

    /// <summary>
    /// Time mark set at session start and end; SendSessionEnd subtracts it to get the session
    /// duration.
    /// </summary>
    private float sinceFocus;
    /// <summary>
    /// Time mark set at game start and end; SendGameEnd subtracts it to get the fail duration.
    /// </summary>
    private float sinceLastGame;
    private void Awake() {
        if (_ins == null) {
            _ins = this;
        }

        GameAnalytics.Initialize();

        if (!FB.IsInitialized) {
            // Session start is sent only through this callback; the branch where the SDK is
            // already initialized only activates the app.
            FB.Init(OnFacebookInitialize );
        }
        else {
            FB.ActivateApp();
            Debug.Log("FB SDK Initialized, activating app");
        }
    }

    void Start()
    {
        Branch.initSession(CallbackWithBranchUniversalObject);
    }
    void CallbackWithBranchUniversalObject(BranchUniversalObject buo, BranchLinkProperties linkProps, string error)
    {
        if (error != null)
        {
            Debug.Log("Branch Error: " + error);
            return;
        }

        // Deep link data is logged only when the link carries control parameters.
        if (linkProps.controlParams.Count > 0)
        {
            Debug.Log("Branch Deeplink params : " + buo.ToJsonString() + linkProps.ToJsonString());
        }
    }

    private void OnFacebookInitialize() {
        if (FB.IsInitialized) {
            Debug.Log("<color=blue>Facebook; initialized...</color>");
            FB.ActivateApp();
            SendSessionStart();
        }
        else {
            Debug.Log("<color=blue>Facebook; Failed to initialize!</color>");
        }
    }

    public void SendSessionStart() {
        GameAnalytics.NewDesignEvent("Session Start", 1f);
        FB.LogAppEvent("Session Start",1f);
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, GameController.ins.dataController.currentLevel.ToString(),GameController.ins.dataController.score);
        sinceFocus = Time.timeSinceLevelLoad;
        Debug.Log("Analytics Session Start Sent");
    }

    public void SendSessionEnd() {
        GameAnalytics.NewDesignEvent("Session End", 1f);
        FB.LogAppEvent("Session End", 1f);
        // Example: a session start at 12 s and an end at 72 s report a duration of 60.
        GameAnalytics.NewDesignEvent("Session Duration", Time.timeSinceLevelLoad-sinceFocus);
        FB.LogAppEvent("Session Duration",Time.timeSinceLevelLoad-sinceFocus);
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, GameController.ins.dataController.currentLevel.ToString(),GameController.ins.dataController.score);
        sinceFocus = Time.timeSinceLevelLoad;
        Debug.Log("Analytics Session End Sent");
    }

    public void SendGameStart()
    {
        GameAnalytics.NewDesignEvent("Starts", 1f);
        FB.LogAppEvent("Starts", 1f);
        sinceLastGame= Time.timeSinceLevelLoad;
        Debug.Log("Analytics Game Start Sent");
    }

    public void SendGameEnd() {
        GameAnalytics.NewDesignEvent("Game End", 1f);
        GameAnalytics.NewDesignEvent("Fail Duration", Time.timeSinceLevelLoad - sinceLastGame);
        GameAnalytics.NewDesignEvent("End Score",GameController.ins.dataController.score);
        FB.LogAppEvent("Game End", 1f);
        FB.LogAppEvent("Fail Duration" ,Time.timeSinceLevelLoad-sinceLastGame);
        FB.LogAppEvent("Fail Score" ,GameController.ins.dataController.score);
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, GameController.ins.dataController.currentLevel.ToString(),GameController.ins.dataController.score);
        sinceLastGame = Time.timeSinceLevelLoad;
        Debug.Log("Analytics Game End Sent");
    }

    public void SendLevelComplete(int level) {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, level.ToString(),GameController.ins.dataController.score);
        FB.LogAppEvent("Level Completed",level);
    }
    public void OnApplicationQuit()
    {
        SendGameEnd();
    }
}
