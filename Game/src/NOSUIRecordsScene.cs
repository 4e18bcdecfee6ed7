/*
 * Records screen. On Awake, when globals exist, it fills labels from the profile statistics: name,
 * total time to two decimals, play count, wins, losses and win rate.
 */
using Impossible.Debug;
using Impossible.Engine;
using Impossible.Game;
using Impossible.Game.Racing;
using Impossible.Graphics;
using Impossible.Math;
using Impossible.UI;
using UnityEngine;

public class NOSUIRecordsScene : NOSUIScene
{
    #region Constructors
    public NOSUIRecordsScene() : base() { }
    #endregion

    #region Monobehaviour Methods
    public override void Awake()
    {
        base.Awake();
        // Without the globals the start level is reloading, and there is nothing to show.
        if (glob != null) LoadData();
    }
    #endregion Monobehaviour Methods

    #region Public Operators
    
    public void LoadData()
    {
        double totalWins = glob.state.profile.GetStatisticValue("total-wins");
        double totalLosses = glob.state.profile.GetStatisticValue("total-losses");
        profileNameLabel.text = glob.state.profile.username;
        statTotalTimePlayedLabel.text = glob.state.profile.GetStatisticValue("total-time-played").ToString("f2");
        // The "n0" format adds group separators and no decimals.
        statTotalTimesPlayedLabel.text = glob.state.profile.GetStatisticValue("total-times-played").ToString("n0");
        totalWinsLabel.text = totalWins.ToString("n0");
        totalLossesLabel.text = totalLosses.ToString("n0");
        double totalGames = totalLosses + totalWins;
        // Win rate is wins over wins plus losses, times 100; for example 3 wins and 1 loss give
        // 75.00%. With no games it shows 0.00% instead of dividing by zero.
        winPercentageLabel.text = (totalGames > 0 ? (totalWins / totalGames) * 100 : 0).ToString("f2") + "%";

    }
    #endregion Public Operators

    #region Inspector Members
    /// <summary>
    /// These labels are assigned in the inspector, and LoadData writes to every one of them, so
    /// each must be set.
    /// </summary>
    public GUIText2 profileNameLabel;
    public GUIText2 statTotalTimePlayedLabel;
    public GUIText2 statTotalTimesPlayedLabel;

    public GUIText2 totalWinsLabel;
    public GUIText2 totalLossesLabel;
    public GUIText2 winPercentageLabel;

    #endregion Inspector Members
}
