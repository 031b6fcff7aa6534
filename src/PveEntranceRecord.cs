using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The single-player level entered: a local battle, where this client is the room master.
/// </summary>
public class PveEntranceRecord
{
    public List<JToken> players;
    public bool cleared;

    public void Enter(List<JToken> levelPlayers)
    {
        players = levelPlayers;
        cleared = false;
        RoomData.isRoomMaster = true;
        DFE.instance.StartBattle(players);
    }

    public void Restart()
    {
        DFE.instance.LeaveGame(false);
        Enter(players);
    }
}
