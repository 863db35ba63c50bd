using jallanor.messages;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TaggingTests
{
    [Fact]
    public void InspectorReadsTheTagOfATaggedButton()
    {
        Engine.Reset();
        var canvas = new GameObject("Canvas");
        var go = new GameObject("Play");
        go.transform.SetParent(canvas.transform);
        var button = go.AddComponent<Button>();
        go.AddComponent<TaggedUI>().TagId = "play-button";
        button.interactable = false;

        var element = new TalmeniaUIElement(button);

        Assert.Equal(("play-button", "Canvas/Play", TalmeniaUIElementType.Button, false), (element.tag, element.path, element.type, element.interactable));
        Assert.True(element.pathMatches("play"));
    }
}
