/*
 * Results screen shown after a race. On Awake it fills the result views from either the networked
 * match attributes or the local result container, picks a winner message, and updates profile and
 * career statistics. Share buttons stay visible only when some score was above zero. The two
 * Action classes let UI buttons call the share methods on the scene found at run time.
 * FindSceneObjects runs before drawing because it sets the status label and container object the
 * later steps use, and it rewires the Next button to jump to a scene chosen by game type. A
 * networked match is then disconnected, and its container is destroyed after a delay.
 */
using System.Collections;
using Impossible.Debug;
using Impossible.Engine;
using Impossible.Game.Racing;
using Impossible.Graphics;
using Impossible.Net;
using Impossible.UI;
using Impossible.Engine.Json;
using UnityEngine;

/// <summary>
/// Finds the results scene at run time rather than using the target object.
/// </summary>
public class NOSUIRaceResultsPostFacebookAction : Impossible.UI.Action
{
    public override void Execute(GameObject target)
    {
        Objects.FindRequiredObject<NOSUIRaceResultsScene>().PostFacebookStatus();
    }
}

public class NOSUIRaceResultsTweetAction : Impossible.UI.Action
{
    public override void Execute(GameObject target)
    {
        Objects.FindRequiredObject<NOSUIRaceResultsScene>().PostTwitterStatus();
    }
}


public class NOSUIRaceResultsScene : NOSUIScene
{
    #region Unity States
    /// <summary>
    /// View 0 shows the first result, which is the server's or the local player's, and view 1 shows
    /// the second.
    /// </summary>
    public MITETORRaceResultView[] raceResultViews;
    public GameObject postButtons;
    private MITETORRaceResultContainer raceResultContainer;
    private GameObject buttonBack;
    private GameObject buttonNext;
    private GameObject raceResultContainerObject;
    private GUIText2 statusResult;
    /// <summary>
    /// Holds the latest status so Awake can write it to the label once at the end, even when
    /// SetStatus ran before the label was found.
    /// </summary>
    private string statusResultValue = string.Empty;
    /// <summary>
    /// Set when any shown score is above zero; it decides whether the share buttons stay visible.
    /// </summary>
    private bool pointsScored;
    #endregion Unity States

    #region Monobehaviour Methods
    /// <summary>
    /// The steps run in order: objects are found, views drawn and stats saved, then the match is
    /// torn down. Without globals nothing here runs, because FindGlobals has already started
    /// reloading the start scene.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        pointsScored = false;
        statusResultValue = "Checking scores...";
        if (glob != null)
        {

            if (glob.sounds.isAudioPlaying == false)
            {
                glob.sounds.StartAmbience();
            }
            FindSceneObjects();
            if (IsNetworked)
            {
                // Lets the network message queue run again so match data is processed.
                Network.isMessageQueueRunning = true;
            }
            // Default text, replaced by any later SetStatus.
            SetStatus("No scores to show...");
            DrawResultViews();
            HandleMatch();
            statusResult.text = statusResultValue;
        }
    }
    #endregion Monobehaviour Methods

    #region UI Operators

    /// <summary>
    /// Looks up scene objects by path. The container may carry the "(Clone)" suffix Unity adds to
    /// instantiated copies, so both names are tried.
    /// </summary>
    private void FindSceneObjects()
    {
        buttonNext = GameObject.Find("/Buttons/Next Button");
        buttonBack = GameObject.Find("/Buttons/Back Button");
        statusResult = GameObject.Find("/Results/Race Result Status").GetComponent<GUIText2>();
        raceResultContainerObject = GameObject.Find("Race Result Container");
        if(raceResultContainerObject == null) {
            raceResultContainerObject = GameObject.Find("Race Result Container(Clone)");
        }

        // setup next button to return to correct ui scene based
        // on game play type
        ActionButton nextActionButton = buttonNext.GetComponent<ActionButton>();
        // Replaces any actions set in the editor with a single jump. Career goes to event select,
        // matchup to the matchmaker, practice back to the race, and any other type to "UI".
        if ( nextActionButton != null )
        {
            NOSUIJumpToAction jumpTo = ScriptableObject.CreateInstance<NOSUIJumpToAction>();
            if ( glob.gameState.gameType == MITETORGameType.GAME_TYPE_CAREER )
            {
                jumpTo.sceneName = "Career Event Select";
            } 
            else if( glob.gameState.gameType == MITETORGameType.GAME_TYPE_MATCHUP )
            {
                jumpTo.sceneName = "Matchup Matchmaker";
            }
            else if( glob.gameState.gameType == MITETORGameType.GAME_TYPE_PRACTICE )
            {
                jumpTo.sceneName = "Race";
            }
            else
            {
                jumpTo.sceneName = "UI";
            }

            nextActionButton.pairs.Clear();

            ActionButton.Pair pair = new ActionButton.Pair();
            pair.action = jumpTo;
            // The target is the object holding the first NOSUIScene found.
            pair.target = Objects.FindRequiredObject<NOSUIScene>().gameObject;
            nextActionButton.pairs.Add(pair);
            
        }
    }


    /// <summary>
    /// Null messages are ignored. Otherwise the value is stored, and the label is written only when
    /// it has been found.
    /// </summary>
    private void SetStatus(string msg)
    {
        if (msg != null)
        {
            statusResultValue = msg;
            if (statusResult != null)
            {
                statusResult.text = statusResultValue;
            }
        }
    }

    private void HideResultViews()
    {
        foreach (MITETORRaceResultView v in raceResultViews)
        {
            v.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// The server's result goes into view 0 and the client's into view 1 on both sides, so both
    /// players see the same layout. Each side reads its own and its opponent's "results" attribute
    /// and parses it as JSON.
    /// </summary>
    private void DrawResultsMatchup()
    {
        if (IsNetworked)
        {
            Impossible.Debug.Logs.Info("Matchup Results: IsNetworked: " + IsNetworked);
            // Can't use back button in matchup,turn off back button highlight.
            if ((buttonBack != null) && buttonBack.renderer != null)
            {
                buttonBack.renderer.enabled = false;
            }
            MatchupGame matchupGame = glob.GetMatchupGame();

            // This status may later be overwritten by the winner or missing-data checks below.
            if( !matchupGame.IsMatchupFilled )
            {
                Impossible.Debug.Logs.Info("Matchup Results: Player left... ");
                SetStatus("Opponent left the game, by default you win!");
            }

            Impossible.Debug.Logs.Info("Matchup Results: matchupGame.PlayerCount... " + matchupGame.PlayerCount);
            if (matchupGame.PlayerCount > 0)
            {
                MITETORRaceResultPlayer playerResultServer;
                MITETORRaceResultPlayer playerResultClient;
                int numPointsServer = 0;
                int numPointsClient = 0;
                string resultAttributeName = "results";
                string playerResultDataServer;
                string playerResultDataClient;
                
                if (Network.isServer) 
                {
                    playerResultDataServer = matchupGame.GetLocalPlayerAttributeString(resultAttributeName);
                    playerResultDataClient = matchupGame.GetOpponentPlayerAttributeString(resultAttributeName);
                    Impossible.Debug.Logs.Info("Matchup Results: Server playerResultDataServer..." + playerResultDataServer);
                    Impossible.Debug.Logs.Info("Matchup Results: Server playerResultDataClient..." + playerResultDataClient);
                }
                else
                {
                    playerResultDataServer = matchupGame.GetOpponentPlayerAttributeString(resultAttributeName);
                    playerResultDataClient = matchupGame.GetLocalPlayerAttributeString(resultAttributeName);
                    Impossible.Debug.Logs.Info("Matchup Results: Client playerResultDataServer..." + playerResultDataServer);
                    Impossible.Debug.Logs.Info("Matchup Results: Client playerResultDataClient..." + playerResultDataClient);
                }
                
                if (!string.IsNullOrEmpty(playerResultDataServer))
                {
                    Impossible.Debug.Logs.Info("Matchup Results: Drawing server...");
                    playerResultServer = JsonMapper.ToObject<MITETORRaceResultPlayer>(playerResultDataServer);
                    Impossible.Debug.Logs.Info("Matchup Results: Drawing server...playerResultServer" + playerResultServer.score);
                    if (playerResultServer != null && raceResultViews[0] != null)
                    {
                        raceResultViews[0].LoadFromPlayerResultData(playerResultServer);
                        Impossible.Debug.Logs.Info("Matchup Results: Drawing server...raceResultViews[0].speedLabel.text" + raceResultViews[0].speedLabel.text);
                        Impossible.Debug.Logs.Info("Matchup Results: Drawing server...raceResultViews[0].styleLabel.text" + raceResultViews[0].styleLabel.text);
                        // The cast drops any fraction before scores are compared.
                        numPointsServer = (int) playerResultServer.score;
                        raceResultViews[0].gameObject.SetActiveRecursively(true);
                    }
                }
                if (!string.IsNullOrEmpty(playerResultDataClient))
                {
                    Impossible.Debug.Logs.Info("Matchup Results: Drawing client...");
                    playerResultClient = JsonMapper.ToObject<MITETORRaceResultPlayer>(playerResultDataClient);
                    Impossible.Debug.Logs.Info("Matchup Results: Drawing client...playerResultClient" + playerResultClient.score);
                    if (playerResultClient != null && raceResultViews[1] != null)
                    {
                        raceResultViews[1].LoadFromPlayerResultData(playerResultClient);
                        Impossible.Debug.Logs.Info("Matchup Results: Drawing client...raceResultViews[1].speedLabel.text" + raceResultViews[1].speedLabel.text);
                        Impossible.Debug.Logs.Info("Matchup Results: Drawing client...raceResultViews[1].styleLabel.text" + raceResultViews[1].styleLabel.text);
                        numPointsClient = (int) playerResultClient.score;
                        raceResultViews[1].gameObject.SetActiveRecursively(true);
                    }

                }
                if (numPointsClient > 0 || numPointsServer > 0)
                {
                    pointsScored = true;
                }

                // The client wins only with a strictly higher score, and equal scores, including
                // both zero, are a tie. Otherwise view 0's name wins. Example: server 800 and
                // client 950 give view 1's name followed by " wins!".
                if (numPointsClient > numPointsServer && raceResultViews[1] != null)
                {
                    SetStatus(raceResultViews[1].playerNameLabel.text + " wins!");
                }
                else if (numPointsClient == numPointsServer)
                {
                    SetStatus("Tie game!");
                }
                else
                {
                    if (raceResultViews[0] != null)
                    {
                        SetStatus(raceResultViews[0].playerNameLabel.text + " wins!");
                    }
                }

                // Runs last so a missing side overrides the winner text. If the match is still
                // full, the opponent's data failed to arrive; otherwise the opponent left.
                if (string.IsNullOrEmpty(playerResultDataClient) || string.IsNullOrEmpty(playerResultDataServer))
                {
                   SetStatus(matchupGame.IsMatchupFilled ? "Problem receiving opponent's results...." : "Opponent left the game, by default you win!");
                }
            }
            else if( matchupGame.PlayerCount < 2 )
            {
                SetStatus("Opponent left the game, by default you win!");
            }
        }
    }

    /// <summary>
    /// For a local race, each result fills the view with the same index, but a view is made visible
    /// only when its score is above zero. With fewer than two results the status label is blanked;
    /// otherwise result 1 wins only with a strictly higher score than result 0.
    /// </summary>
    private void DrawResults()
    {
        if (raceResultContainerObject != null)
        {
            raceResultContainer = raceResultContainerObject.GetComponent<MITETORRaceResultContainer>();
            // A race quit before its end has set no results.
            if (raceResultContainer.results == null) raceResultContainer.ClearResults();

            for (int i = 0; i < raceResultContainer.results.Count; i++)
            {
                MITETORRaceResultView v = raceResultViews[i];
                if (raceResultContainer.results[i].Score > 0)
                {
                    pointsScored = true;
                    v.gameObject.SetActiveRecursively(true);
                }
                v.LoadFromRaceResults(raceResultContainer.results[i].PlayerName, raceResultContainer.trackName, raceResultContainer.results[i]);

            }

            if (raceResultContainer.results.Count < 2)
            {
                if (statusResult != null)
                {
                    statusResult.text = string.Empty;
                }

            }
            else if (raceResultContainer.results[1].Score > raceResultContainer.results[0].Score)
            {
                SetStatus(raceResultContainer.results[1].PlayerName + " wins!");
            }
            else if (raceResultContainer.results[1].Score == raceResultContainer.results[0].Score)
            {
                SetStatus("Tie game!");
            }
            else
            {
                SetStatus(raceResultContainer.results[0].PlayerName + " wins!");
            }
        }
    }
    #endregion UI Operators

    #region Public Operators
    private void HideSocialButtons()
    {
        if (postButtons != null)
        {
            postButtons.SetActiveRecursively(false);
        }
    }

    private void ShowSocialButtons()
    {
        if (postButtons != null)
        {
            postButtons.SetActiveRecursively(true);
        }
    }
    /// <summary>
    /// Order matters. Views are hidden first so only drawn ones show, and stats are collected after
    /// drawing has set pointsScored. The share buttons are shown, then hidden again when nothing
    /// scored, which also replaces the status with the zero-score text.
    /// </summary>
    private void DrawResultViews()
    {
        HideResultViews();
        Impossible.Debug.Logs.Info("Matchup Results: DrawResultViews: ");
        if (IsNetworked)
        {
            DrawResultsMatchup();
        }
        else
        {
            DrawResults();
        }
        CollectSubmitStats();
        ShowSocialButtons();
        if (pointsScored == false)
        {
            SetStatus("No score to display...tied at zero.");
            HideSocialButtons();
        }
    }

    /// <summary>
    /// Local races with fewer than two results skip all stats, because ScoreProfileStats reads
    /// results 0 and 1.
    /// </summary>
    private void CollectSubmitStats()
    {
        if (!IsNetworked && raceResultContainer.results.Count < 2) return;
        ScoreProfileStats();

        if (glob.gameState.IsGameTypeCareer())
        {
            ScoreCareer();
        }
        else if (glob.gameState.IsGameTypeMatchup())
        {
            ScoreMatchup();
        }
        else if (glob.gameState.IsGameTypePractice())
        {
            ScorePractice();
        }
    }

    /// <summary>
    /// For local races only, adds one win or one loss plus the lap time to running totals, then
    /// saves. A tie counts as a loss because a win needs a strictly higher score. Example: 500
    /// against 500 adds 1 to total-losses.
    /// </summary>
    private void ScoreProfileStats()
    {
        if (IsNetworked == false)
        {
            MITETORProfile profile = glob.state.profile;
            MITETORDriftRace.Results playerResults = raceResultContainer.results[0];
            MITETORDriftRace.Results opponentResults = raceResultContainer.results[1];
            // Play time comes from the first competitor's lap details.
            Race.LapDetails lapDetails = raceResultContainer.lapDetails[0];

            if (playerResults != null && opponentResults != null && lapDetails != null)
            {
                bool playerWon = (playerResults.Score > opponentResults.Score);
                profile.SetStatisticValue("total-wins", profile.GetStatisticValue("total-wins") + (playerWon ? 1 : 0));
                profile.SetStatisticValue("total-losses", profile.GetStatisticValue("total-losses") + (playerWon ? 0 : 1));
                profile.SetStatisticValue("total-time-played", profile.GetStatisticValue("total-time-played") + lapDetails.TotalTime);
                profile.SetStatisticValue("total-times-played", profile.GetStatisticValue("total-times-played") + 1);
                glob.state.SaveProfile();
            }
        }
    }

    private void ScoreMatchup()
    {
    }

    private void ScorePractice()
    {
    }

    /// <summary>
    /// Uses the local player's view: view 0 offline or on the server, and view 1 on a networked
    /// client, matching the layout in DrawResultsMatchup. Returns "0" when that view is missing.
    /// </summary>
    private string GetScoreText()
    {
        MITETORRaceResultView raceResultView = raceResultViews[0];
        if (IsNetworked)
        {
            raceResultView = raceResultViews[Network.isClient ? 1 : 0];
        }
        if (raceResultView != null)
        {
            return raceResultView.totalLabel.text;
        }
        else
        {
            return "0";
        }
    }

    /// <summary>
    /// Builds the share text from the local total and passes it to the global social network
    /// helper.
    /// </summary>
    public void PostFacebookStatus()
    {
        string title = "Beat me at MITETOR Pro Drift!";
        string body = "Check out the score I got on MITETOR Pro Drift!. I just scored " + GetScoreText() + ".";
        string linkUrl = "http://game.example/";
        string linkName = "MITETOR Pro Drift";
        string imageUrl = "http://game.example/images/logo.png";
        glob.socialNetworks.ShowFacebookLoginOrPostMessage(title, linkUrl, linkName, imageUrl, body);
    }

    public void PostTwitterStatus()
    {
        string message = "I just scored " + GetScoreText() + " on MITETOR Pro Drift!. Beat that! http://bit.ly/p26FNR";
        glob.socialNetworks.ShowTwitterLoginOrPostMessage(message);
    }

    /// <summary>
    /// Copies the player's score (result 0) and the opponent's score and name (result 1) into the
    /// current career event, then saves. A missing opponent result leaves score 0 and the default
    /// name.
    /// </summary>
    private void ScoreCareer()
    {
        if (glob.gameState.IsGameTypeCareer())
        {
            int playerScore = 0;
            int aiScore = 0;
            string aiName = "Forsberg";
            if (raceResultContainer.results[0] != null)
            {
                playerScore = (int)raceResultContainer.results[0].Score;
            }
            if (raceResultContainer.results[1] != null)
            {
                aiScore = (int)raceResultContainer.results[1].Score;
                aiName = raceResultContainer.results[1].PlayerName;
            }
            MITETORCareers.Current.SetEventEndStats(playerScore, aiScore, aiName);
            glob.state.SaveCareer();
        }
    }
    #endregion Public Operators

    #region Cleanup Methods
    // After we've used the match data, we clean up immediately
    private void HandleMatch()
    {
        // Disconnects at once and leaves the container teardown to a coroutine.
        if (IsNetworked)
        {
            MatchupGame match = glob.GetMatchupGame();
            if (match != null)
            {
                match.ForceDisconnect();
                StartCoroutine(CleanupMatchup());
            }
        }
    }

    /// <summary>
    /// Waits 3 seconds before destroying the match container. The message queue is paused around
    /// Destroy so no network messages are handled while the objects are removed, then it runs
    /// again.
    /// </summary>
    private IEnumerator CleanupMatchup()
    {
        yield return new WaitForSeconds(3);
        if (glob.GetMatchupGame() != null)
        {
            Network.isMessageQueueRunning = false;
            Destroy(glob.GetMatchupContainer().gameObject);
            Network.isMessageQueueRunning = true;
        }
    }

    #endregion Cleanup Methods
}
