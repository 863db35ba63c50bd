/*
 * Forwards animation-event calls to a linked DriverView, one public method per head expression,
 * each passing its duration straight to SetHeadState. Every method does nothing while Driver is
 * unassigned.
 */
using UnityEngine;

public class DriverAnimEventPassThrough : MonoBehaviour
{
    public DriverView Driver;

    /// <summary>
    /// A time of zero or less keeps the face until another state is set, because DriverView only
    /// counts down positive times.
    /// </summary>
    public void Blink(float time)
    {
        if(Driver != null) 
        {
            Driver.SetHeadState(DriverView.HeadState.blink, time);
        }
    }

    public void Angry(float time)
    {
        if(Driver != null) 
        {
            Driver.SetHeadState(DriverView.HeadState.angry, time);
        }
    }

    public void Sad(float time)
    {
        if(Driver != null) 
        {
            Driver.SetHeadState(DriverView.HeadState.sad, time);
        }
    }

    public void Happy(float time)
    {
        if(Driver != null) 
        {
            Driver.SetHeadState(DriverView.HeadState.happy, time);
        }
    }

    public void Standard(float time)
    {
        if(Driver != null) 
        {
            Driver.SetHeadState(DriverView.HeadState.standard, time);
        }
    }
}
