/*
 * Base class for the game's UI scenes. It finds the global object and its state on Awake, finds
 * the UI flow and race settings on Start, and plays enter and exit tweens around scene changes.
 * Subclasses move through the flow with AdvanceAndLoadScene, RetreatAndLoadScene or
 * JumpToAndLoadScene, and each of these loads through LoadScene, which waits for the longest exit
 * tween. Matchup helpers find, create or destroy the object holding the network match. Without a
 * "Globals" object the start scene is reloaded.
 */
using System.Collections;
using System.Collections.Generic;
using Impossible.Animation;
using Impossible.Debug;
using Impossible.Engine;
using Impossible.Game;
using Impossible.Game.Racing;
using Impossible.Net;
using Impossible.Math;
using Impossible.UI;
using UnityEngine;

public class NOSUIScene : Scene {

    // Animations
    public List<Tweener> enterAnimations;
    public List<Tweener> exitAnimations;

    protected Flow flow;
    protected RaceSettings raceSettings;
    protected MITETORState state;
    protected MITETORGlobal glob;
    protected MatchupContainer matchupContainer;
    protected MatchupGame matchupGame;
    string matchupName = "Matchup Container"; 

    /// <summary>
    /// True whenever any MatchupContainer exists, so a container left over from a match makes later
    /// scenes count as networked.
    /// </summary>
    public bool IsNetworked
    {
        get
        {
            return Objects.FindObject<MatchupContainer>() != null;
        }
    }

    #region Monobehaviours
	public virtual void Awake() { LocalStateInit(); }

	/// <summary>
	/// Flow and race settings are found here, after Awake has set glob. Enter tweens are applied
	/// together, and the coroutine waits only for the largest start delay; for example, delays of
	/// 0.2 and 0.5 wait 0.5 seconds.
	/// </summary>
	public virtual IEnumerator Start()
	{		
		FindFlow();
		FindRaceSettings();
		
		float maxDelay = 0;
		
		foreach ( Tweener cmd in enterAnimations )
		{
			cmd.tween.Apply(cmd.target);
			maxDelay = Mathf.Max(maxDelay, cmd.tween.delay);
		}
		
		yield return new WaitForSeconds(maxDelay);
		
	}


    public void LocalStateInit()
    {
        glob = FindGlobals();
        if (glob != null && glob.state != null)
        {
            state = glob.state;
        }
    }
    #endregion

    #region Flow Controls
    
    /// <summary>
    /// Advances to the given child. If that node has no scene name, the flow steps back again and
    /// nothing is loaded.
    /// </summary>
    public virtual void AdvanceAndLoadScene(int childSceneIdx)
    {
        Flow.Node nextNode = flow.Advance(childSceneIdx);

        if (nextNode.sceneName != null && nextNode.sceneName.Length > 0)
            LoadScene(nextNode.sceneName);
        else
            flow.Retreat();
    }

    /// <summary>
    /// Retreat comes first so that CurrentNode is the previous node whose scene is loaded.
    /// </summary>
    public virtual void RetreatAndLoadScene()
    {
        flow.Retreat();
        LoadScene(flow.CurrentNode.sceneName);
    }
    #endregion

    #region Change Scene
    /// <summary>
    /// With a flow, jumps to the named node and loads its scene, or "UI" if the node has none.
    /// Without a flow, it loads the name directly.
    /// </summary>
    public virtual void JumpToAndLoadScene(string sceneName)
    {
        if (flow != null)
        {
            flow.JumpTo(sceneName);
            Flow.Node nextNode = flow.CurrentNode;
            if (nextNode.sceneName != null && nextNode.sceneName.Length > 0)
                LoadScene(nextNode.sceneName);
            else
                LoadScene("UI");
        }
        else
        {
            LoadScene(sceneName);
        }
    }
    /// <summary>
    /// Applies every exit tween together and loads after the longest total time; for example, 0.3
    /// and 0.8 wait 0.8 seconds. With no exit tweens the delay is zero.
    /// </summary>
    public virtual void LoadScene(string name)
    {
        float delay = 0;
        foreach (Tweener cmd in exitAnimations)
        {
            cmd.tween.Apply(cmd.target);
            delay = Mathf.Max(delay, cmd.tween.TotalTime);
        }
        StartCoroutine(LoadScene(name, delay));

    }

    protected IEnumerator LoadScene(string name, float delay)
    {
        yield return new WaitForSeconds(delay);
        Application.LoadLevelAsync(name);

    }
    #endregion

    public bool IsGlobalsInitialized()
    {
        if (glob == null)
        {
            return false;
        }
        else
        {
            return true;
        }

    }

    public void ReloadStartScene()
    {
        Logs.Info("Run from UI - Start to prevent corrupting Flow");
        Logs.Info("Loading UI - Start");
        Application.LoadLevel("UI - Start");
    }

    #region Globals Helper Methods
    /// <summary>
    /// Caches the component in glob. When the "Globals" object or its component is missing, it
    /// reloads the start scene and returns null, so callers must check for null.
    /// </summary>
    private MITETORGlobal FindGlobals()
    {
        if (glob != null)
        {
            return glob;
        }
        else
        {
            GameObject globalObject = GameObject.Find("Globals");
            if (globalObject != null)
            {
                glob = globalObject.GetComponent<MITETORGlobal>();
            }
            if (glob == null)
            {
                ReloadStartScene();
            }
        }
        return glob;
    }
    #endregion
    #region Flow Helper Methods
	private void FindFlow()
	{
      // Without globals the flow stays null, and JumpToAndLoadScene handles that case.
      if (glob != null)
		{
            flow = FindGlobals().uiFlow;
		}
	}
    #endregion

    #region Settings Helper Methods
	private void FindRaceSettings()
	{
		// Try to find settings that exist globally first, or already instantiated, "constructed" within this scene
		raceSettings = Objects.FindObject<RaceSettings>();
        // When none is found, a new settings object is made and stored on the globals as well.
        if (raceSettings == null)
        {
            MITETORGlobal glob = FindGlobals();
            if (glob != null)
            {
                glob.raceSettings = ScriptableObject.CreateInstance<RaceSettings>();
                raceSettings = glob.raceSettings;
            }
        }
		
		// RaceSettings are always persistent
		if (raceSettings != null) DontDestroyOnLoad(raceSettings);
    }
    #endregion

    #region Matchup Helper Methods
    public bool CheckIfMatchupContainerExists()
    {
        MatchupContainer matchupContainer = GetMatchupContainer();
        if (matchupContainer != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public MatchupContainer GetMatchupContainer()
    {
        MatchupContainer container = Objects.FindObject<MatchupContainer>();
        if (container != null)
        {
            return container;
        }
        else
        {
            return null;
        }
    }
    public void DestroyMatchupContainer()
    {
        MatchupContainer mc = GetMatchupContainer();
        if (mc != null)
        {
            mc.DestroyMatchup();
        }
    }
    /// <summary>
    /// Reuses the named object and its component when present. A new session is created only when
    /// the match has not started, so a second call does not start another session.
    /// </summary>
    public void FindOrCreateMatchupGameObject()
    {
        GameObject matchupObject = GameObject.Find(matchupName);
        if (matchupObject == null)
        {
            matchupObject = new GameObject(matchupName);
        }
        matchupContainer = matchupObject.GetComponent<MatchupContainer>();
        if (matchupContainer == null)
        {
            matchupContainer = matchupObject.AddComponent<MatchupContainer>();
        }
        if (matchupContainer != null)
        {
            matchupGame = matchupContainer.matchupGameComponent;
            if (!matchupGame.matchupStarted)
            {
                matchupGame.CreateMatchupSession();
            }
        }
    }
    #endregion
}
