/*
 * Difficulty screen. Start points the carousel at the saved difficulty's integer value, and
 * MakeSelection maps the chosen index back to a difficulty, saves the career and advances to scene
 * 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Impossible.UI;
using Impossible.Graphics;
using Impossible.Engine;
using Impossible.Game;
using Impossible.Net;
using Impossible.Math;
using Impossible.Simulation;
using Impossible.Game.Racing;


/// <summary>
/// Difficulty screen; carousel order has to match MITETORCareerDifficulty values, since the index is
/// cast both ways.
/// </summary>
public class NOSUICareerStartScene : NOSUISelectScene {	

	List<TrackInfo> trackInfoList;
	private List<MITETORCareerEvent> careerEvents;
	private MITETORCareerDifficulty careerDifficulty;
	
	public override IEnumerator Start () {
		careerDifficulty = MITETORCareers.Current.currentDifficulty;
		// The enum's integer value is used directly as the carousel index.
		carousel.SelectedItemIndex=(int)careerDifficulty;
		yield return StartCoroutine(base.Start());
	}
	
	public override IEnumerator LoadSelections () {
		yield break;
	}

	public override void MakeSelection(int index) {
		// Any index other than 0, 1 or 2 leaves the difficulty unchanged, but the career is still
		// saved and the scene still advances.
		switch(index){
			case 0: //EASY
				MITETORCareers.Current.currentDifficulty=MITETORCareerDifficulty.EASY;
				break;
			case 1://MEDIUM
				MITETORCareers.Current.currentDifficulty=MITETORCareerDifficulty.MEDIUM;
				break;
			case 2://HARD
				MITETORCareers.Current.currentDifficulty=MITETORCareerDifficulty.HARD;
				break;
		}

		
		glob.state.SaveCareer();
		AdvanceAndLoadScene(0);

	}
	
}
