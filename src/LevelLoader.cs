/*
 * Loads level JSON from Resources or from a web endpoint, or writes it to disk, and hands results
 * to a LevelReady callback with the level object, a username and a desired score. Saved files hold
 * a packet with "level" and "numberOfTaps", the same shape DoLocallyLoadLevel reads back. Their
 * Stage_N/Level_M path comes from LevelGenerator's current numbers. Each load or save runs as a
 * coroutine started by its public wrapper, so callers get results only through the callbacks.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;
using System.IO;
using System;

public class LevelLoader : MonoSingleton <LevelLoader>
{
	public delegate void LevelReady(JSONObject obj, string username, int desiredScore);
	public delegate void LevelLoadFailed();
	
	public string[] files;
	public string dataFolder = "Levels";
	
	void Awake () 
	{
	}
	
	public int GetLevelID () 
	{
		// Counts only .txt files directly in Application.dataPath, not those in subfolders such as
		// Resources/Levels.
		string[] files = Directory.GetFiles(Application.dataPath + "/", "*.txt", SearchOption.TopDirectoryOnly);

		return files.Length;
	}
	
	public void SaveLevel (JSONObject level, int numberOfTaps)
	{
		StartCoroutine(DoSaveLevel(level, numberOfTaps));
	}
	
	public IEnumerator DoSaveLevel (JSONObject level, int numberOfTaps)
	{
		Debug.Log ("Creating " + Application.dataPath + "/Resources/Levels/Stage_" + LevelGenerator.instance.StageNumber + "/Level_" + LevelGenerator.instance.LevelNumber + ".txt");
		
		// File.CreateText replaces an existing file and throws if the Stage_N folder is missing.
		StreamWriter sw = File.CreateText(Application.dataPath + "/Resources/Levels/Stage_" + LevelGenerator.instance.StageNumber + "/Level_" + LevelGenerator.instance.LevelNumber + ".txt");
		JSONObject dataPacket = new JSONObject();
		dataPacket.Add ("level", level);
		dataPacket.Add ("numberOfTaps", numberOfTaps);
		
		sw.Write(dataPacket.ToString());
		sw.Close();

		yield return 0;

		yield return 0;
	}

	public void GetLevelFromTheWeb (LevelReady func, LevelLoadFailed failedFunc)
	{ 
		StartCoroutine(DoGetLevelFromWeb(func, failedFunc));
	}
	
	IEnumerator DoGetLevelFromWeb (LevelReady func, LevelLoadFailed failedFunc)
	{ 
		WWW www = new WWW ("http://www.studio.example/api/levels/get_level/");

		yield return www;

		// A response without a "level" key, including an empty body, which parses to null, goes to
		// failedFunc.
		JSONObject dataPacket = JSONObject.Parse(www.text);
		
		if (dataPacket != null && dataPacket.ContainsKey ("level"))
		{
			Debug.LogWarning ("WARNING: NEED TO INCLUDE TAPS IN SCORE!");
			// The level arrives as an escaped string, so backslashes are stripped before it is
			// parsed a second time; the desired score passed on is 1.
			func(JSONObject.Parse(dataPacket["level"].Str.Replace(@"\", string.Empty)), dataPacket["username"].Str , 1);
		}
		else
		{
			failedFunc();
		}
	}
	
	public void LoadLevel (LevelReady func, int stageNumber, int levelNumber)
	{	
		StartCoroutine (DoLocallyLoadLevel(func, stageNumber, levelNumber));
	}

	IEnumerator DoLocallyLoadLevel (LevelReady func, int stageNumber, int levelNumber)
	{	
		UnlockManager.UnlockLevel (stageNumber, levelNumber);
		UnlockManager.UnlockStage (stageNumber);
		// The path has no extension, as Resources.Load expects; the level and stage are unlocked
		// before the file is read.
		TextAsset file = (Resources.Load("Levels/Stage_" + stageNumber + "/Level_" + levelNumber)) as TextAsset;	
		
		yield return 0;
		
		JSONObject dataPacket = JSONObject.Parse(file.text);

		// set the number of taps
		func(dataPacket["level"].Obj, "Studio", (int)dataPacket["numberOfTaps"].Number);
	}
}
