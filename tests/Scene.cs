using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new scene for each test: the host's scene, with the scripts' cached instances let go.</summary>
public static class Scene
{
    public static void New(string wsUrl = null)
    {
        foreach (System.Type type in typeof(DFE).Assembly.GetTypes())
        {
            FieldInfo cached = type.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
            if (cached != null && typeof(Object).IsAssignableFrom(type)) { cached.SetValue(null, null); }
        }
        Program.Scene(wsUrl);
        RoomData.isRoomMaster = false;
    }

    /// <summary>Starts a battle of players written as JSON objects.</summary>
    public static void Battle(params string[] players)
    {
        DFE.instance.StartBattle(players.Select(p => (JToken)JObject.Parse(p)).ToList());
    }

    public static List<Troop> Units(bool left)
    {
        return (left ? DFE.instance.teamA : DFE.instance.teamB).Where(t => !t.isBoss).ToList();
    }
}

public static class P
{
    /// <summary>Player JSON: left players have attack type 1, right ones 2.</summary>
    public static string Json(int id, bool left, int hero, int skillLv, params int[] troops)
    {
        return new JObject { ["id"] = id, ["pos"] = id, ["left"] = left, ["hero"] = hero, ["skillLv"] = skillLv,
            ["antiType"] = left ? 1 : 2, ["troops"] = new JArray(troops) }.ToString();
    }
}
