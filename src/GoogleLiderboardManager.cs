/*
 * Wraps the Google Play Games connection and leaderboard calls behind one static instance. Awake
 * stores itself in the static field, subscribes to the plugin's connection and score-submission
 * events, and immediately requests a connection. OnDestroy removes those subscriptions only for
 * plugin singletons that still exist. Score submission and leaderboard display address the board
 * by LEADERBOARD_NAME, while loading and resetting address it by LEADERBOARD_ID.
 */
using System.Timers;
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;


public class GoogleLiderboardManager : MonoBehaviour {
	
	const string LEADERBOARD_NAME = "leaderboard_best_scores";

    const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";


	const string INCREMENTAL_ACHIEVEMENT_ID    = "YOUR_ACHIEVEMENT_ID";

    const string ACHIEVEMENT_JUNIOR = "achievement_junior";
    const string ACHIEVEMENT_HUNTER = "achievement_hunter";
    const string ACHIEVEMENT_JEDY = "achievement_jedy";
    const string ACHIEVEMENT_PROFESSIONAL = "achievement_professional";
    const string ACHIEVEMENT_GAMEMASTER = "achievement_game_master";

    private bool isConnect;

	/// <summary>
	/// Assigned in Awake, so GetInstance returns null before any instance has woken, and the most
	/// recently woken instance replaces earlier ones.
	/// </summary>
	public static GoogleLiderboardManager inctanse;
	private int score = 100;

	public static GoogleLiderboardManager GetInstance()
	{
		return inctanse;
	}

	void Awake()
	{
		inctanse = this;
		GooglePlayConnection.ActionPlayerConnected 				+= OnPlayerConnected;
		GooglePlayConnection.ActionConnectionResultReceived     += ActionConnectionResultReceived;
		GooglePlayManager.ActionScoreSubmited 				    += OnScoreSubmited;

        ConncetButtonPress();
    }

	void Start()
	{
	}


	private void OnAchievementUpdated(GP_AchievementResult result) {
	
	}

	/// <summary>
	/// Each IsDestroyed check skips unsubscribing from a plugin singleton that has already been
	/// destroyed, for example during scene or application teardown.
	/// </summary>
	private void OnDestroy() {
		//Removing global delegates
		if(!Singleton<GooglePlayConnection>.IsDestroyed) {
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		}
		
		if(!Singleton<GooglePlayManager>.IsDestroyed) {
			GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
		}
	}
	
	//--------------------------------------
	//  GUI METHODS
	//--------------------------------------

	public void ConncetButtonPress() {
		// A connect is requested in any state other than STATE_CONNECTED, so a call made while a
		// connection is still in progress requests it again.
		if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) {
			GooglePlayConnection.Instance.Connect();
		} 
	}

	private void GetAccs() {
		GooglePlayManager.Instance.RetrieveDeviceGoogleAccounts();
	}

	private void RetrieveToken() {
		GooglePlayManager.Instance.LoadToken();
	}

	private void showLeaderBoardsUI() {
		GooglePlayManager.Instance.ShowLeaderBoardsUI ();
	}

	private void loadLeaderBoards() {
		GPLeaderBoard board = GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID);
		// Loading happens only when the board has no all-time friends score for the current
		// player. The handler is subscribed just before the load and removes itself on its first
		// callback, so each load registers it once.
		if(board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS) == null) {
			GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded; 
			GooglePlayManager.Instance.LoadLeaderBoards();
		}
	}


	public void showLeaderBoard () {
		GooglePlayManager.Instance.ShowLeaderBoard (LEADERBOARD_NAME);
	}

    public void submitScore (int _score) {
		GooglePlayManager.Instance.SubmitScore (LEADERBOARD_NAME, _score, string.Empty);
	}

	private void ResetBoard() {
		GooglePlayManager.Instance.ResetLeaderBoard(LEADERBOARD_ID);
	}

	private void OpenInbox() {
		GooglePlayManager.Instance.ShowRequestsAccepDialog();
	}

	public void clearDefaultAccount() {
		GooglePlusAPI.Instance.ClearDefaultAccount();
	}

	public void reportAchievement () {
	}

	private void OnLeaderBoardsLoaded(GooglePlayResult result) {
		// Removes the one-shot subscription that loadLeaderBoards adds before each load.
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded; 
	}
	
	private void OnScoreSubmited(GP_LeaderboardResult result) {
		
	}
	
	
	
	//--------------------------------------
	//  EVENTS
	//--------------------------------------
	
	private void OnPlayerConnected() {
		// Latches to true on the first connection event; nothing in this class resets it to false.
		if (!isConnect) {
            isConnect = true;
		}
	}
	private void ActionConnectionResultReceived (GooglePlayConnectionResult result) {
		if (result.IsSuccess) {
		} else {
		}
	}
	
	private void SighDialogComplete(AndroidDialogResult res) {		
		if(res == AndroidDialogResult.YES) {
			// Only a YES answer connects, and it uses the first entry of deviceGoogleAccountList.
			GooglePlayConnection.Instance.Connect(GooglePlayManager.Instance.deviceGoogleAccountList[0]);
		}
	}

	
	private void ActionOAuthTokenLoaded(string token) {
		AN_PoupsProxy.showMessage("Token Loaded", GooglePlayManager.Instance.loadedAuthToken, default(AndroidDialogTheme));
	}


}
