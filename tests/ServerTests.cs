/*
 * Exercises ServerData updates and the SocketMsg frame format. Push turns a JSON object into the
 * dictionary that ServerData.Update takes, so tests can apply server state directly. The first
 * test instead sends a serialized SERVER_DATA frame through WebSocketClient.Receive. The other
 * tests cover notification rotation, season countdown text, the combat host, and packing,
 * unpacking and rejecting frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

public class ServerTests
{
    static ServerData Data { get { return Singleton<ServerData>.Instance; } }
    static void Push(string json) { Data.Update(JObject.Parse(json).ToObject<Dictionary<string, object>>()); }

    [Fact]
    public void PushedFrameReachesServerData()
    {
        Scene.New();
        WebSocketClient.instance.Receive(new SocketMsg(SocketCmd.SERVER_DATA, JObject.Parse("{'notice':['hi'],'mailList':[{'title':'m'}],'newMail':{'title':'n'}}")).Serialize());
        Assert.Equal(new[] { "hi" }, Data.notice);
        // newMail is appended after mailList rather than replacing it.
        Assert.Equal(new[] { "m", "n" }, Data.mailList.Select(m => m.title));
    }

    [Fact]
    public void NotificationsRotateAndClearRewinds()
    {
        Push("{'notification':[{'content':'a','times':2},{'content':'b','times':1}]}");
        // Each notification is returned as many times as its times count, taking turns: a, b, a,
        // then null once all are used.
        Assert.Equal(new[] { "a", "b", "a", null }, Enumerable.Range(0, 4).Select(i => ServerData.GetSystemNotification()));
        Push("{'notification':[{'content':'x','times':3},{'content':'y','times':3}]}");
        ServerData.GetSystemNotification();
        // A 'clear' content empties the rotation, so the next read starts from z even though x had
        // already been read.
        Push("{'notification+':{'content':'clear'}}");
        Push("{'notification+':{'content':'z','times':1}}");
        Push("{'notification+':{'content':'w','times':1}}");
        Assert.Equal("z", ServerData.GetSystemNotification());
    }

    [Theory]
    [InlineData(97230, "1 day 3 hours")]
    [InlineData(7530, "2 hours 5 minutes")]
    [InlineData(250, "4 minutes 10 seconds")]
    [InlineData(30, "30 seconds")]
    [InlineData(-5, "")]
    public void SeasonLeftTimeShowsTheTwoLargestUnits(int seconds, string shown)
    {
        Push("{'seasonId':1,'serverTime':" + DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds() + "}");
        // The extra half second keeps truncation from dropping a second. For 97230, 86400 is one
        // day and 10800 is three hours, leaving 30 seconds that are not shown. Only the two
        // largest units appear, and a negative time gives an empty string.
        Data.seasonOver = Data.Now.AddSeconds(seconds + 0.5);
        Assert.Equal(shown, Data.SeasonLeftTime());
    }

    [Fact]
    public void CombatIpIsTheHostOfItsId()
    {
        Assert.Equal("127.0.0.1", new Combat { id = "ws://127.0.0.1:9000/room" }.ip);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(7, true)]
    public void V2RoundTrip(int cid, bool withServer)
    {
        // cid 0 goes without the server bytes and cid 7 with six of them. The command, cid and
        // JSON body must survive the round trip either way.
        byte[] frame = new SocketMsg(SocketCmd.GET_EXTRA_BONUS, new { type = 2 }, (ushort)cid, withServer ? new byte[] { 1, 2, 3, 4, 5, 6 } : null).Serialize();
        SocketMsg msg = SocketMsg.Unpack(frame);
        Assert.Equal(new object[] { SocketCmd.GET_EXTRA_BONUS, (ushort)cid, 2 }, new object[] { msg.cmd, msg.cid, (int)msg.Deserialize<JObject>()["type"] });
    }

    [Fact]
    public void OlderFramesWithCidAndMessagePack()
    {
        // This header and the five-byte one below are older layouts that must still unpack, the
        // first with a JSON body and the second with a MessagePack body.
        byte[] head = { 0xFF, 9, 0, 1, 0, 1, 0, 0, 0, 0, 0 };
        SocketMsg json = SocketMsg.Unpack(head.Concat(new byte[] { 1 }).Concat(Encoding.UTF8.GetBytes("{\"a\":1}")).ToArray());
        Assert.Equal(new object[] { SocketCmd.SERVER_DATA, (ushort)9, 1 }, new object[] { json.cmd, json.cid, (int)json.Deserialize<JObject>()["a"] });
        byte[] packed = MessagePack.MessagePackSerializer.ConvertFromJson("{\"a\":2}");
        SocketMsg msgpack = SocketMsg.Unpack(new byte[] { 1, 0, 0, 0, 2 }.Concat(packed).ToArray());
        Assert.Equal(2, (int)msgpack.Deserialize<JObject>()["a"]);
    }

    [Theory]
    [InlineData(new byte[] { 1, 0, 2, 0, 1 })]
    [InlineData(new byte[] { 0xFD, 0, 0, 0, 0, 1 })]
    [InlineData(new byte[] { 0xFD, 0, 0, 2, 0, 1, 0 })]
    [InlineData(new byte[] { 0xFD, 0, 0, 1, 0, 1, 0, 0 })]
    public void MalformedFramesThrow(byte[] frame)
    {
        Assert.Throws<FormatException>(() => SocketMsg.Unpack(frame));
    }
}
