/*
 * Replays skill entries from other players through RoomData.OnRoomSkillEntiry on a client that is
 * not room master, and checks their hits, stuns and summoned units. Replay sets up hero 1008 and
 * hero 1011 on the left, and hero 1011 with units 31 and 32 on the right.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class SyncTests
{
    static void Entry(string st) { Singleton<RoomData>.Instance.OnRoomSkillEntiry(JObject.Parse(st)); }

    static void Replay()
    {
        Scene.New();
        RoomData.isRoomMaster = false;
        Scene.Battle(P.Json(1, true, 1008, 1), P.Json(2, false, 1011, 1, 31, 32), P.Json(3, true, 1011, 1));
    }

    [Fact]
    public void ThunderClapStrikesAndStunsThenPlacesItsUnits()
    {
        Replay();
        Troop[] enemies = Scene.Units(false).ToArray();
        enemies[1]._x = 20;
        Entry("{'pid':1,'targets':[3],'params':[20,0,7],'troops':[50,21,51]}");
        Program.Run(0.3f);
        Assert.Equal(new[] { 50, 50 }, enemies.Select(t => t.hp));
        Assert.All(enemies, t => Assert.IsType<StunState>(t.state));
        Troop unit = Scene.Units(true).Single();
        // The new unit's net id and troop id match the entry's troops list, and its position
        // matches the first two params.
        Assert.Equal(new object[] { 50, 21, 20f, 0f }, new object[] { unit.netId, unit.troopId, unit._x, unit._y });
    }

    [Fact]
    public void RoomMasterAndUnknownPlayersChangeNothing()
    {
        Replay();
        Entry("{'pid':9,'targets':[3]}");
        RoomData.isRoomMaster = true;
        Entry("{'pid':1,'targets':[3],'params':[4,0]}");
        Program.Run(0.3f);
        Assert.Empty(DFE.instance.attacks);
        Assert.All(Scene.Units(false), t => Assert.Equal(100, t.hp));
    }

    [Fact]
    public void SummonsWithFewerTargetsThanTroops()
    {
        Replay();
        Entry("{'pid':3,'targets':[3],'troops':[60,61]}");
        Troop[] knights = Scene.Units(true).ToArray();
        Assert.Equal(new[] { 33, 33 }, knights.Select(t => t.troopId));
        Assert.Same(Scene.Units(false)[0], knights[0].target);
        // With one target for two knights, the second starts without one, and both are dead by
        // 10.1 seconds.
        Assert.Null(knights[1].target);
        Program.Run(10.1f);
        Assert.All(knights, t => Assert.False(t.isAlive));
    }
}
