// Story: Story.json loaded from a plain path and over a file:// address, read through Story's getters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests read Story's data through static getters after calling LoadStory on a component
/// instance.
/// </summary>
public class StoryTests : GameTest
{
    [Fact]
    public void StoryLoadsFromAPathAndOverWWWAndReadsItsNodes()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        string json = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Story.json"));
        // The copy in the temporary folder has its "kitchen" values replaced by "park", so the
        // location read back shows which copy was loaded.
        File.WriteAllText(Path.Combine(folder, "Story.json"), json.Replace("\"kitchen\"", "\"park\""));
        Story story = new GameObject("story").AddComponent<Story>();
        Application.streamingAssetsPath = "file://" + folder;
        story.LoadStory();
        Runtime.Frame();
        Assert.Equal("park", Story.GetLocationForStoryNode("kitchenbreakfast"));
        Directory.Delete(folder, true);

        // Going back to the plain path reloads the real file, which replaces the park copy's data.
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        story.LoadStory();
        Assert.True(Story.IsReady());
        Assert.Equal("kitchen", Story.GetLocationForStoryNode("kitchenbreakfast"));
        Assert.Equal("mom,dad", Story.GetCharactersForStoryNode("kitchenbreakfast"));
        Assert.Equal("happy,happy", Story.GetInitialCharacterMoodsForStoryNode("kitchenbreakfast"));
        Assert.StartsWith("Mom:Good morning", Story.GetDialogueNode("kitchenbreakfast", "parent"));
        Assert.Equal("fadeincharacters", Story.GetEffectsForDialogueNode("kitchenbreakfast", "parent"));
        // GetDialogueNodeOptions returns null past the options a node has: the parent line of
        // kitchenbreakfast has text at index 1 and nothing at 2.
        Assert.Equal("Shrug", Story.GetDialogueNodeOptions("kitchenbreakfast", "parent", 1));
        Assert.Null(Story.GetDialogueNodeOptions("kitchenbreakfast", "parent", 2));
        Assert.Equal("promise", Story.GetNextDialogueNodeForChosenOption("kitchenbreakfast", "parent", 0));
        Assert.Equal("illgowithyou", Story.GetNextStoryNodeForChosenOption("sistersbirthday", "parent", 0));
        // Consequences come back as single strings, a name followed by a signed amount, for a
        // chosen option or for a dialogue node directly.
        Assert.Equal("familyAndFriends+10", Story.GetChosenOptionConsequences("kitchenbreakfast", "parent", 0));
        Assert.Equal("familyAndFriends-10", Story.GetConsequences("sistersbirthday", "dontgototheparty"));
        Assert.Equal("blackout", Story.GetNextDialogueForNonOptionDialogue("parent", "parent"));
        Assert.Equal("classroom_day1", Story.GetNextStoryNodeForNonOptionDialogueNode("kitchenbreakfast", "promise"));
        // An unknown story node gives null instead of throwing.
        Assert.Null(Story.GetLocationForStoryNode("nowhere"));
    }

    [Fact]
    public void EveryStoryNodeIsReachableFromTheStart()
    {
        new GameObject("story").AddComponent<Story>().LoadStory();
        HashSet<string> reached = new HashSet<string>();
        Queue<(string story, string dialogue)> next = new Queue<(string, string)>();
        // This is a breadth-first walk over (story node, dialogue node) pairs, starting at
        // parent/parent, the node a new game saves.
        next.Enqueue(("parent", "parent"));
        while (next.Count > 0)
        {
            (string storyNode, string dialogueNode) = next.Dequeue();
            // HashSet.Add returns false for a pair that was already seen. That stops cycles and
            // repeat visits.
            if (!reached.Add(storyNode + "/" + dialogueNode))
            {
                continue;
            }
            Assert.NotNull(Story.GetDialogueNode(storyNode, dialogueNode));
            // Each dialogue node gives up to five leads: option indexes 0 to 3 and the non-option
            // path.
            List<(string, string)> leads = Enumerable.Range(0, 4)
                .Select(option => (Story.GetNextDialogueNodeForChosenOption(storyNode, dialogueNode, option), Story.GetNextStoryNodeForChosenOption(storyNode, dialogueNode, option)))
                .Append((Story.GetNextDialogueForNonOptionDialogue(storyNode, dialogueNode), Story.GetNextStoryNodeForNonOptionDialogueNode(storyNode, dialogueNode)))
                .ToList();
            foreach ((string dialogue, string story) in leads)
            {
                // A next dialogue stays within the current story node. Only when it is null does
                // the next story node count, and it is entered at its parent dialogue.
                if (dialogue != null)
                {
                    next.Enqueue((storyNode, dialogue));
                }
                else if (story != null)
                {
                    next.Enqueue((story, "parent"));
                    // No lead names an _extra node directly. Each one is queued when its base node
                    // is reached, if that variant exists.
                    if (Story.GetDialogueNode(story + "_extra", "parent") != null)
                    {
                        next.Enqueue((story + "_extra", "parent"));
                    }
                }
            }
        }
        JsonElement nodes = JsonDocument.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Story.json"))).RootElement.GetProperty("storyNodes");
        // The reached story node names, deduplicated and sorted, must equal every key of
        // storyNodes, so no node is left unreached.
        Assert.Equal(nodes.EnumerateObject().Select(node => node.Name).OrderBy(name => name), reached.Select(node => node.Split('/')[0]).Distinct().OrderBy(name => name));
    }
}
