/*
 * Race mode select screen. Picking an entry changes the game type and fills the race settings with
 * two competitors, then advances the flow. For any mode past the first, while the profile lacks
 * the promo unlock, it loads the promo scene instead. Index 0 is practice and index 2 is career,
 * both against an AI on a random vehicle, and index 1 is a matchup against a network opponent. A
 * lock icon shows on locked entries while the carousel moves, and it is hidden on selection or
 * retreat.
 */
using System;
using System.Collections.Generic;
using Impossible.Audio;
using Impossible.Engine;
using Impossible.Game;
using Impossible.Game.Racing;
using Impossible.Graphics;
using Impossible.Math;
using Impossible.Net;
using Impossible.UI;
using JsonFx.Json.Impossible;
using UnityEngine;
using Random = UnityEngine.Random;

public class NOSUIRaceModeSelectScene : NOSUISelectScene
{
    #region Public Variables
    public GameObject lockIcon;
    #endregion Public Variables
    #region Constructors
    public NOSUIRaceModeSelectScene () : base ()
    {
    }
    #endregion Constructors

    #region Protected Methods
    /// <summary>
    /// There is nothing to load, so the coroutine ends at once.
    /// </summary>
    public override System.Collections.IEnumerator LoadSelections()
    {
        yield break;
    }
    #endregion Protected Methods
    public override void MakeSelection(int index) {
        lockIcon.active = false;
        switch(index) 
        {
            case 0:
                glob.gameState.ChangeGameType(MITETORGameType.GAME_TYPE_PRACTICE);
                HumanCompetitorSettings humanSettings = ScriptableObject.CreateInstance<HumanCompetitorSettings>();
                humanSettings.controlSetup = HumanCompetitorSettings.ControlSetup.SETUP_KEYBOARD_LEFT;
                AICompetitorSettings aiSettings = ScriptableObject.CreateInstance<AICompetitorSettings>();
                VehicleInfo v = Vehicles.GetRandom();
                aiSettings.vehicleName = v.vehicleName;
                aiSettings.vehiclePaintSchemeName = v.paintSchemeName;
                aiSettings.vehicleSoundSchemeName = v.soundSchemeName;
                // The human is competitor 0 and the opponent competitor 1.
                raceSettings.competitorSettings = new CompetitorSettings[] { humanSettings, aiSettings };
                break;
            case 1:
                glob.gameState.ChangeGameType(MITETORGameType.GAME_TYPE_MATCHUP);
                HumanCompetitorSettings humanMatchupPlayer = ScriptableObject.CreateInstance<HumanCompetitorSettings>();
                humanMatchupPlayer.controlSetup = HumanCompetitorSettings.ControlSetup.SETUP_KEYBOARD_LEFT;
                NetworkCompetitorSettings opponentSettings = ScriptableObject.CreateInstance<NetworkCompetitorSettings>();
                raceSettings.competitorSettings = new CompetitorSettings[] { humanMatchupPlayer, opponentSettings };
                break;
            case 2:
                glob.gameState.ChangeGameType(MITETORGameType.GAME_TYPE_CAREER);
                HumanCompetitorSettings humanCareerSettings = ScriptableObject.CreateInstance<HumanCompetitorSettings>();
                humanCareerSettings.controlSetup = HumanCompetitorSettings.ControlSetup.SETUP_KEYBOARD_LEFT;
                AICompetitorSettings aiCareerSettings = ScriptableObject.CreateInstance<AICompetitorSettings>();
                VehicleInfo vi = Vehicles.GetRandom();
                aiCareerSettings.vehicleName = vi.vehicleName;
                aiCareerSettings.vehiclePaintSchemeName = vi.paintSchemeName;
                aiCareerSettings.vehicleSoundSchemeName = vi.soundSchemeName;
                raceSettings.competitorSettings = new CompetitorSettings[] { humanCareerSettings, aiCareerSettings };
                break;
        }
        // The game type and settings are changed even when the lock sends the player to the promo
        // scene. Example: index 1 with promoUnlocked false loads "UI - Promo", while index 0
        // advances whatever the unlock state.
        if (!MITETORProfiles.Current.promoUnlocked && index > 0)
        {
            // Loads directly, so the flow is not advanced and no exit tweens play.
            Application.LoadLevel("UI - Promo");
        }
        else
        {
            AdvanceAndLoadScene(index);
        }
    }

    public override void RetreatAndLoadScene()
    {
        lockIcon.active = false;
        base.RetreatAndLoadScene();
    }

    /// <summary>
    /// Only while locked does the icon follow the carousel, showing for any item past the first.
    /// Once unlocked, the renderer is left as it is.
    /// </summary>
    public override void HandleCarouselSelectionChanging(Impossible.UI.Carousel sender)
    {
        base.HandleCarouselSelectionChanging(sender);
        if (!MITETORProfiles.Current.promoUnlocked)
        {
            lockIcon.renderer.enabled = sender.NearestItemIndex > 0;
        }
    }
}
