/*
 * Lets an in-race menu button leave the current multiplayer room through the session.
 */
using UnityEngine;

public class InRaceMenu : MonoBehaviour
{
    public void ExitRoom()
    {
        Session.Instance.Multiplayer.ExitRoom();
    }
}
