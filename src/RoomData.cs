using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The room's values, each key keeping its latest value.
/// </summary>
public class RoomData
{
    public static bool isRoomMaster;
    public Dictionary<string, object> values = new Dictionary<string, object>();

    public void Reset()
    {
        values.Clear();
    }

    public void Update(Dictionary<string, object> data)
    {
        foreach (KeyValuePair<string, object> pair in data)
        {
            values[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// The entities of a room master's skill: {"pid":..,"targets":[..],"troops":[..],"params":[..]}.
    /// </summary>
    public void OnRoomSkillEntiry(object st)
    {
        JObject entry = DataParser.ToObject<JObject>(st);
        HeroActiveSkillHelper.SyncSkillEntity((int)entry["pid"],
            entry["targets"] == null ? null : entry["targets"].ToObject<int[]>(),
            entry["troops"] == null ? null : entry["troops"].ToObject<int[]>(),
            entry["params"] == null ? null : entry["params"].ToObject<float[]>());
    }
}
