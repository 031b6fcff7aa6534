/*
 * Keeps one battle's state: players by id, left-side troops in teamA, right-side troops in teamB,
 * and the attacks in play. StartBattle builds each player's data, a boss troop and units from
 * JSON, drawing net ids from one counter; StartEmbattleRecord sets the two sides and hands over to
 * it. Update ticks every attack once per frame and drops those whose steps are done. LeaveGame
 * prints the damage statistics, ends playback and resets the lists and the counter, so the next
 * battle starts again at net id 1.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The battle: the players, their troops on two sides and the attacks in play.
/// </summary>
public class DFE : MonoBehaviour
{
    private static DFE _instance;

    public static DFE instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DFE>();
            }
            return _instance;
        }
    }

    public List<Troop> teamA = new List<Troop>();
    public List<Troop> teamB = new List<Troop>();
    public Dictionary<int, PlayerSyncData> playerSyncDataDic = new Dictionary<int, PlayerSyncData>();
    public List<Attack> attacks = new List<Attack>();
    public bool embattleBattle;
    /// <summary>
    /// Last net id handed out; 0 means none yet.
    /// </summary>
    private int lastNetId;

    public PlayerSyncData GetPlayerSyncData(int id)
    {
        PlayerSyncData data;
        // An unknown id gives null.
        return playerSyncDataDic.TryGetValue(id, out data) ? data : null;
    }

    public PlayerSyncData GetPlayerSyncDataByPos(int pos)
    {
        // Returns the first player at that position, or null if none is there.
        foreach (PlayerSyncData data in playerSyncDataDic.Values)
        {
            if (data.pos == pos) { return data; }
        }
        return null;
    }

    /// <summary>
    /// Starts a battle from player JSON: each player gets its hero and a unit for each entity id in troops.
    /// </summary>
    public void StartBattle(IEnumerable<JToken> players)
    {
        // Statistics are cleared before any troop of the new battle exists.
        Singleton<DamageStatistics>.Instance.Clear();
        foreach (JToken p in players)
        {
            PlayerSyncData data = new PlayerSyncData();
            data.playerID = (int)p["id"];
            data.pos = (int)p["pos"];
            data.isLeft = (bool)p["left"];
            data.antiType = (int)p["antiType"];
            data.heroSkillLv = (int)p["skillLv"];
            // A repeated player id replaces the earlier entry in the dictionary.
            playerSyncDataDic[data.playerID] = data;
            // The hero takes its net id before the units do, so the first player's hero gets 1 and
            // its units get 2, 3 and so on.
            data.boss = CreateTroop(data, (int)p["hero"], NextNetId());
            data.boss.isBoss = true;
            data.boss.hp = 1000;
            data.boss.skillLv = data.heroSkillLv;
            // Bosses stand at x -8 on the left and 8 on the right; units stand at -4 and 4.
            data.boss._x = data.isLeft ? -8 : 8;
            data.boss._y = 0;
            foreach (JToken entityId in p["troops"])
            {
                CreateUnit(data, (int)entityId, NextNetId());
            }
        }
    }

    /// <summary>
    /// An embattle record: p1 plays on the left, p2 on the right.
    /// </summary>
    public void StartEmbattleRecord(string p1, string p2)
    {
        embattleBattle = true;
        JObject left = JObject.Parse(p1);
        JObject right = JObject.Parse(p2);
        // These flags override any left value already in the JSON.
        left["left"] = true;
        right["left"] = false;
        StartBattle(new JToken[] { left, right });
    }

    public int NextNetId()
    {
        // Pre-increment, so the first id after a reset is 1.
        return ++lastNetId;
    }

    public Troop CreateUnit(PlayerSyncData data, int entityId, int netId)
    {
        Troop troop = CreateTroop(data, entityId, netId);
        List<Troop> team = data.isLeft ? teamA : teamB;
        troop._x = data.isLeft ? -4 : 4;
        // CreateTroop has already added this troop, so the count includes it and the boss. For a
        // left boss, the first unit sees count 2 and gets y 0, then 1 and 2; count 5 wraps to y
        // -2, so rows cycle through -2 to 2.
        troop._y = team.Count % 5 - 2;
        return troop;
    }

    private Troop CreateTroop(PlayerSyncData data, int troopId, int netId)
    {
        Troop troop = new GameObject("Troop" + netId).AddComponent<Troop>();
        troop.transform.parent = transform;
        troop.playerID = data.playerID;
        troop.troopId = troopId;
        troop.netId = netId;
        troop.isLeft = data.isLeft;
        troop.antiType = data.antiType;
        // Keeps the counter at or above any net id passed in from outside, so NextNetId does not
        // hand that id out again.
        if (netId > lastNetId) { lastNetId = netId; }
        (data.isLeft ? teamA : teamB).Add(troop);
        return troop;
    }

    /// <summary>
    /// Ends the battle: prints the damage table, ends a playback and clears the field.
    /// </summary>
    public void LeaveGame(bool showResult)
    {
        Singleton<DamageStatistics>.Instance.ShowResult();
        GamePlayback.Quit();
        // Only children with a Troop are destroyed; other children, such as pooled AnimObj
        // objects, stay.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).GetComponent<Troop>() != null)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
        teamA.Clear();
        teamB.Clear();
        playerSyncDataDic.Clear();
        attacks.Clear();
        embattleBattle = false;
        // Resetting the counter makes the next battle's first net id 1.
        lastNetId = 0;
    }

    void Update()
    {
        // A copy is iterated, so finished attacks can be removed in the loop, and attacks added
        // during a tick wait until the next frame.
        foreach (Attack attack in attacks.ToArray())
        {
            if (attack.Tick(Time.deltaTime))
            {
                attacks.Remove(attack);
            }
        }
    }
}
