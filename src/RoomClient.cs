using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class RoomClient : MonoBehaviour
{
    private static RoomClient _instance;

    public static RoomClient instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RoomClient>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Starts the battle from the players the room holds; a null response is a replay, where this client is not
    /// the room master.
    /// </summary>
    public void OnJoinRoom(object response)
    {
        if (response == null)
        {
            RoomData.isRoomMaster = false;
        }
        object players = Singleton<RoomData>.Instance.values["players"];
        DFE.instance.StartBattle(DataParser.ToObject<List<JToken>>(players));
    }
}
