/*
 * Lists joinable multiplayer rooms. While the menu is enabled, a coroutine asks the multiplayer
 * protocol for the room list about every three seconds, rebuilds the LobbyItem rows and resizes
 * the list. Rooms are sorted with non-full rooms first and then by player count, and only a
 * configured number are shown. Update keeps the create button enabled only while the player is in
 * no room and the multiplayer state is inactive. CreateParty opens a naming dialog whose result
 * starts room creation.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyMenu : MonoBehaviour
{
    /// <summary>
    /// Number of rows the list holds without extra height; only rows beyond this add to the list's
    /// height.
    /// </summary>
    private const int MAX_ROOMS = 6;
    [SerializeField]
    private GameObject LobbyList;
    [SerializeField]
    private OrcaButton CreateRoom;
    
    [SerializeField]
    private GameObject NoRooms;
    [SerializeField]
    private GameObject Loading;

    private LobbyItem LobbyItemPrefab;

    private Coroutine refreshTask;
    private List<MultiplayerRoom> lastRooms;

    public void Awake()
    {
        // Starts disabled; RefreshButton enables it from Update once the multiplayer state allows
        // creating a room.
        CreateRoom.interactable = false;

        this.LobbyItemPrefab = AssetLoader.LoadResource<LobbyItem>("ui/lobby/LobbyItem");
    }

    void Update()
    {
        RefreshButton();
    }

    void OnEnable()
    {
        // OnDisable stops this loop, so polling loops do not pile up across enables.
        refreshTask = StartCoroutine(RefreshTask());
    }

    void OnDisable()
    {
        if (null != refreshTask)
        {
            StopCoroutine(refreshTask);
            refreshTask = null;
        }
    }


    private IEnumerator RefreshTask()
    {
        GameObjectUtils.SetActiveIfExists(Loading, true);
        GameObjectUtils.SetActiveIfExists(NoRooms, false);

        yield return new WaitForSeconds(0.1f);

        while (true)
        {
            MultiplayerRoomsResult result = new MultiplayerRoomsResult();
            var task = Session.Instance.Multiplayer.Protocol.GetRooms(result);

            // The protocol call is an enumerator driven by hand. Each of its steps is yielded
            // here, so result is filled before the list is read.
            while (task.MoveNext())
            {
                yield return task.Current;
            }
            GameObjectUtils.SetActiveIfExists(Loading, false);

            DestroyCurrentRooms();
            if (result.Rooms != null && result.Rooms.Length > 0)
            {
                GameObjectUtils.SetActiveIfExists(NoRooms, false);

                var rooms = result.Rooms.ToList();
                // Not updating for no reason
                if (!MatchesLastRooms(rooms))
                {
                    DestroyCurrentRooms();

                    // A full room sorts after a non-full one; otherwise rooms with more players
                    // come first. For example, rooms at 2/4, 4/4 and 3/4 end up ordered 3/4, 2/4,
                    // 4/4.
                    rooms.Sort((room1, room2) =>
                    {
                        if (room1.PlayerCount == room1.MaxPlayers && room2.PlayerCount != room2.MaxPlayers)
                        {
                            return 1;
                        }
                        else if (room2.PlayerCount == room2.MaxPlayers && room1.PlayerCount != room1.MaxPlayers)
                        {
                            return -1;
                        }
                        else
                        {
                            return room2.PlayerCount.CompareTo(room1.PlayerCount);
                        }
                    });

                    int roomCount = 0;
                    foreach (var room in rooms)
                    {
                        // Only the first numLobbiesToDisplay rooms after sorting are added; the
                        // loop still walks the rest without adding them.
                        if (roomCount < Config.Shared.Settings.Multiplayer.numLobbiesToDisplay)
                        {
                            AddRoom(room);
                            roomCount++;
                        }
                    }

                    float roomHeight = 127; // size of lobby item in pixels
                    int totalItems = LobbyList.transform.childCount;
                    // Extra height covers only the rows beyond MAX_ROOMS. With 8 rows the list
                    // gets 127 * 2 = 254 pixels, and with 6 or fewer it gets 0.
                    float newHeight = roomHeight * Mathf.Max(0, totalItems - MAX_ROOMS);
                    var t = LobbyList.GetComponent<RectTransform>();
                    t.sizeDelta = new Vector2(t.sizeDelta.x, newHeight);
                }
            }
            else
            {
                DestroyCurrentRooms();
                GameObjectUtils.SetActiveIfExists(NoRooms, true);
            }

            yield return new WaitForSeconds(3);
        }
    }

    // returns true if the current rooms and the new rooms are all the same
    private bool MatchesLastRooms(List<MultiplayerRoom> rooms)
    {
        // Rooms are compared only by count and name, so a change in just a room's player count or
        // state does not count as a difference.
        if(null != lastRooms && null != rooms && lastRooms.Count == rooms.Count)
        {
            foreach(var room in rooms)
            {
                bool hasMatch = false;
                foreach(var lastRoom in lastRooms)
                {
                    if(lastRoom.Name.Equals(room.Name))
                    {
                        hasMatch = true;
                        break;
                    }
                }
                if(false == hasMatch)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    private void DestroyCurrentRooms()
    {
        var children = LobbyList.GetComponentsInChildren<LobbyItem>();
        foreach (var child in children)
        {
            // Detached from the list before Destroy, which only takes effect at the end of the
            // frame, so the list's child count drops straight away.
            child.transform.SetParent(null);
            Destroy(child.gameObject);
        }
    }
        
    private void RefreshButton()
    {
        if (null == Session.Instance.Multiplayer.Room && Session.Instance.Multiplayer.State is MultiplayerInactiveState)
        {
            // Compared first so the interactable setter is only called when the value actually
            // changes.
            if (CreateRoom.interactable != true)
            {
                CreateRoom.interactable = true;
            }
        }
        else
        {
            if (CreateRoom.interactable != false)
            {
                CreateRoom.interactable = false;
            }
        }
    }

    private void AddRoom(MultiplayerRoom room)
    {
        var obj = AssetLoader.Instantiate<LobbyItem>(LobbyItemPrefab);
        obj.Populate(room);
        // Passing false keeps the item's local layout instead of preserving its world position
        // under the new parent.
        obj.transform.SetParent(LobbyList.transform, false);
        obj.gameObject.SetActive(true);
    }

    public void CreateParty()
    {
        var d = CreatePartyDialog.Show();
        // The party name entered in the dialog goes to DoCreateParty, which switches to the
        // create-room state as a party race.
        d.OnComplete += DoCreateParty;
    }

    private void DoCreateParty(string partyName)
    {
        Session.Instance.Multiplayer.SetState<MultiplayerCreateRoomState>(state =>
        {
            state.RoomName = partyName;
            state.Type = com.torvinex.orca.model.RaceType.Party;
        });
    }
}
