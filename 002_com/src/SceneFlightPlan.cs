/*
 * Records the previous and the current scene destination. Each switch moves the old To into From,
 * so From stays null until the second switch.
 */
using System;

public class SceneFlightPlan
{
    public class SceneData
    {
        public SceneType Type;
    }

    public void SwitchDestination(SceneType target)
    {
        From = To;
        To = new SceneData() { Type = target };
    }

    public SceneData From { get; private set; }
    public SceneData To { get; private set; }

}
