/*
 * Drives replay of a recorded room through GamePlayback and checks that recorded entries reach
 * RoomData's values only once the clock passes their time stamp. The first test puts a
 * zlib-compressed, base64 record inside a room dictionary and steps time with Program.Run and
 * single frames. The second passes a plain JSON record inside a 'data' string and expects an
 * embattle battle instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

public class PlaybackTests
{
    /// <summary>
    /// Times are seconds from playback start. After Run(0.45) nothing is due. At 0.55 and 0.65 the
    /// two 0.5 entries land one per frame. The troops entry is due by 1.25, the skill by 2.25 and
    /// the last entry by 3.85.
    /// </summary>
    const string Record = "[{'t':0.5,'round':1},{'t':0.5,'round':2},{'t':1.0,'troops':'1,2|3'},{'t':2.0,'skill':1},{'t':3,'round':3,'troops':'b64AQID'}]";

    static string Zlib(string text)
    {
        MemoryStream ms = new MemoryStream();
        using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal)) { z.Write(Encoding.UTF8.GetBytes(text)); }
        return Convert.ToBase64String(ms.ToArray());
    }

    static object Room(string key) { return Singleton<RoomData>.Instance.values[key]; }

    [Fact]
    public void ReplayAppliesEachEntryOnceItsTimeHasCome()
    {
        Scene.New();
        RoomData.isRoomMaster = true;
        Dictionary<string, object> room = new Dictionary<string, object> {
            { "players", JArray.Parse("[" + P.Json(1, true, 1013, 1, 21) + "]") }, { "record", Zlib(Record) } };
        GamePlayback.BeginPlayback(room, 1);
        Assert.False(RoomData.isRoomMaster);
        Program.Run(0.45f);
        Assert.False(Singleton<RoomData>.Instance.values.ContainsKey("round"));
        UnityEngine.Engine.RunFrame(0.1f);
        Assert.Equal(1L, Room("round"));
        UnityEngine.Engine.RunFrame(0.1f);
        Assert.Equal(2L, Room("round"));
        Program.Run(0.6f);
        // The comma and bar string is expected back as each number in four little-endian bytes,
        // with the bar kept as one byte.
        Assert.Equal(new byte[] { 1, 0, 0, 0, 2, 0, 0, 0, (byte)'|', 3, 0, 0, 0 }, Room("troops"));
        Program.Run(1);
        Assert.Single(DFE.instance.attacks);
        Program.Run(1.6f);
        Assert.Equal(new object[] { 3L, new byte[] { 1, 2, 3 } }, new[] { Room("round"), Room("troops") });
        Assert.True(GamePlayback.IsPlayback());
        DFE.instance.LeaveGame(true);
        Assert.False(GamePlayback.IsPlayback());
    }

    [Fact]
    public void EmbattleRecord()
    {
        Scene.New();
        JObject data = new JObject { ["player1"] = P.Json(1, false, 1013, 1, 21), ["player2"] = P.Json(2, true, 1013, 1) };
        GamePlayback.BeginPlayback(new Dictionary<string, object> { { "data", data.ToString() } }, 100);
        Assert.False(GamePlayback.IsPlayback());
        // Without a record the first call starts no playback. Here the record is a plain JSON
        // array string, not compressed.
        data["record"] = JArray.Parse(Record).ToString();
        GamePlayback.BeginPlayback(new Dictionary<string, object> { { "data", data.ToString() } }, 100);
        Assert.True(DFE.instance.embattleBattle);
        // Player1 is expected on the left although its JSON says left false.
        Assert.True(DFE.instance.GetPlayerSyncData(1).isLeft);
        Program.Run(1.1f);
        Assert.Equal(2L, Room("round"));
    }
}
