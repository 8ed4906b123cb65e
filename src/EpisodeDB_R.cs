/*
 * Holds the list of episodes (number, required level, name, album sprite, story text), reachable
 * through the static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Episode_R{
	public int Number;
	public int reqLevel;
	public string Name;
	public Sprite Album;
	public TextAsset StoryData;

	public Sprite LoadAlbum(){
		return Album;
	}

	public TextAsset LoadText(){
		return StoryData;
	}
}

public class EpisodeDB_R : MonoBehaviour {
	public static EpisodeDB_R instance;
	public List<Episode_R> EpisodeList;

	private void Awake(){
		instance = this;
	} // End Awake
}
