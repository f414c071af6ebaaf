using UnityEngine;

/// <summary>
/// Both branches reach DontDestroyOnLoad, so every StoryConfig's GameObject is kept across scene
/// loads.
/// </summary>
public class StoryConfig : MonoBehaviour 
{
	private static StoryConfig storyConfig;
	public int score;

	void Start () 
	{
		if (storyConfig != null)
		{
			//Destroys another StoryConfig script that is attempting to be instantiated since this one is around
			Destroy(storyConfig);
		}
		else
		{
			//First StoryConfig script instantiated becomes the main one
			storyConfig = this;
		}
		DontDestroyOnLoad(this);
	}
}
