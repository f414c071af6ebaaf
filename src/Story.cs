/*
 * Loads the story script Story.json from StreamingAssets into a static SimpleJSON tree and answers
 * lookups into it through static methods. Each lookup walks storyNodes, then a story node id, then
 * a dialogue node id or option index, and returns the field as a string. When the path is a URL, a
 * coroutine fetches the file, so config and IsReady become valid only some frames later. The
 * lookups need IsReady to be true first.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class Story : MonoBehaviour
{
    private static SimpleJSON.JSONNode config;
    private string storyFileName = "Story.json";
    private static bool isReady = false;
    private static Story story = null;

    // Use this for initialization
    void Start()
    {
        // The first instance is kept in the static field; when one is already stored, that stored
        // component is passed to Destroy. Either way, this object survives scene loads and reloads
        // the file, replacing the shared config.
        if (story != null)
        {
            Destroy(story);
        }
        else
        {
            story = this;
        }
        DontDestroyOnLoad(this);
        LoadStory();
    }

    public void LoadStory()
    {
        string configString = string.Empty;
        string filePath = Path.Combine(Application.streamingAssetsPath, storyFileName);

        // Where StreamingAssets sits inside an archive, the path is a URL that File cannot read,
        // so WWW fetches it. Otherwise the file is read synchronously and is ready at once.
        if (filePath.Contains("://"))
        {
            StartCoroutine(DoWWW());
        }
        else
        {
            configString = File.ReadAllText(filePath);
            config = JSON.Parse(configString);
            isReady = true;
            Debug.Log(config["version"] + " loaded successfully");
        }
    }

    private IEnumerator DoWWW()
    {
        Debug.Log("AQUI");
        string filePath = Path.Combine(Application.streamingAssetsPath, storyFileName);
        var www = new WWW(filePath);

        yield return www;		//waits til it has loaded

        Debug.Log("After AQUI");
        string jsonText = www.text;
        Debug.Log("string loaded");
        config = JSON.Parse(jsonText);
        isReady = true;
        Debug.Log("STORY CREATED");
        Debug.Log(config["version"] + " loaded successfully");
        Debug.Log("location: " + config["storyNodes"]["kitchenbreakfast"]["location"]);
        Debug.Log("location: " + config["storyNodes"]["afterschoolfirstday"]["location"]);
        Debug.Log("text: " + config["storyNodes"]["kitchenbreakfast"]["parent"]["text"]);
    }

    public static bool IsReady()
    {
        return isReady;
    }


	/// <summary>
	/// Only ID 0 has a text; any other ID returns "Nothing".
	/// </summary>
	public static string GetDesire(int ID)
	{
		if (ID == 0) {
			return "I wish I could speak to J.J\nI wonder if he loves me back...";
		}
		return "Nothing";
	}


    /// <summary>
    /// Dialogue nodes sit as keys directly inside their story node, beside fields such as location,
    /// characters and characterMoods.
    /// </summary>
    public static string GetLocationForStoryNode(string storyNodeID)
    {
        return config["storyNodes"][storyNodeID]["location"];
    }

    public static string GetCharactersForStoryNode(string storyNodeID)
    {
        return config["storyNodes"][storyNodeID]["characters"];
    }

    public static string GetInitialCharacterMoodsForStoryNode(string storyNodeID)
    {
        return config["storyNodes"][storyNodeID]["characterMoods"];
    }

    public static string GetDialogueNode(string storyNodeID, string dialogueNodeID)
    {
        return config["storyNodes"][storyNodeID][dialogueNodeID]["text"];
    }

    public static string GetEffectsForDialogueNode(string storyNodeID, string dialogueNodeID)
    {
        return config["storyNodes"][storyNodeID][dialogueNodeID]["effects"];
    }

    public static string GetNextStoryNodeForNonOptionDialogueNode(string storyNodeID, string dialogueNodeID)
    {
        return config["storyNodes"][storyNodeID][dialogueNodeID]["nextStoryNode"];
    }

    public static string GetNextDialogueForNonOptionDialogue(string storyNodeID, string dialogueNodeID)
    {
        return config["storyNodes"][storyNodeID][dialogueNodeID]["nextDialogueNode"];
    }

    /// <summary>
    /// optionID indexes the dialogue node's options array, so it is zero-based, matching the
    /// indices sent by the option buttons.
    /// </summary>
    public static string GetDialogueNodeOptions(string storyNodeID, string dialogueNodeID, int optionID)
    {
        return config["storyNodes"][storyNodeID][dialogueNodeID]["options"][optionID]["text"];
    }

    public static string GetNextDialogueNodeForChosenOption(string storyNodeID, string dialogueNodeID, int optionID)
    {
        return config["storyNodes"][storyNodeID][dialogueNodeID]["options"][optionID]["nextDialogueNode"];
    }

    public static string GetNextStoryNodeForChosenOption(string storyNodeID, string dialogueNodeID, int optionID)
    {
        return config["storyNodes"][storyNodeID][dialogueNodeID]["options"][optionID]["nextStoryNode"];
    }

    public static string GetChosenOptionConsequences(string storyNodeID, string dialogueNodeID, int optionID)
    {
        return config["storyNodes"][storyNodeID][dialogueNodeID]["options"][optionID]["consequences"];
    }

    public static string GetConsequences(string storyNodeID, string dialogueNodeID)
    {
        return config["storyNodes"][storyNodeID][dialogueNodeID]["consequences"];
    }

}
