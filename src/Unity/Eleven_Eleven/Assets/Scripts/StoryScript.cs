/*
 * A component with a private string field and empty Start and Update methods.
 */
using UnityEngine;

public class StoryScript : MonoBehaviour 
{
	private string jsonStoryTxt = "gg";

	void Start ()
	{

	}

	void Update ()
	{

	}
}
