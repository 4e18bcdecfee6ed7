/*
 * Extends Track with start-light renderers, their on and off textures, and two AI waypoint lists,
 * one of which is chosen by index.
 */
using UnityEngine;
using System.Collections.Generic;
using Impossible.Game.Racing;

public class MITETORDriftTrack : Track {

public Renderer[] startLights;
public Texture[] startLightOffTextures;
public Texture[] startLightOnTextures;	
public List<Transform> aiPathway1;
public List<Transform> aiPathway2;

	
public override List<Transform> GetAIWaypoints(int index)
	{
		// Index 0 gets the first pathway; any other index, including a negative one, gets the
		// second.
		if(index == 0)
			return aiPathway1;
		else
			return aiPathway2;
	}
	
	public void TurnOffStartLights()
	{
		// Off textures are matched to lights by position, so startLightOffTextures needs at least
		// as many entries as startLights.
		for(int i = 0; i < startLights.Length; i++)
		{
			startLights[i].renderer.material.SetTexture("_MainTex", startLightOffTextures[i]);
		}
	}	
}
