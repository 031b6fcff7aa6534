/*
 * Sums damage per attacking player, split into categories chosen by the attacker's and target's
 * antiType through a 6x6 lookup table. Collect skips null, boss and troopId 33 participants and
 * out-of-range types before adding. GetDamage and GetDamageStr return 0 for anything never
 * recorded, ShowResult logs a tab-separated table, and Clear drops every total by replacing the
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageStatistics : Singleton<DamageStatistics>
{


    /// <summary>
    /// The outer key is the attacker's playerID and the inner map holds summed damage per category;
    /// both levels are created on first Collect.
    /// </summary>
    private Dictionary<int, Dictionary<DamageType, float>> dataDict = new Dictionary<int, Dictionary<DamageType, float>>();



    public DamageStatistics()
    {

    }

    public void Clear()
    {

        dataDict = new Dictionary<int, Dictionary<DamageType, float>>();

    }

    public void Collect(Troop attacker, Troop target, float damage)
    {



        if (attacker == null || target == null)
        {
            return;
        }

        if(attacker.isBoss || target.isBoss || attacker.troopId == 33 || target.troopId == 33)
        {
            return;
        }

        // TypeMap has only six rows and six columns, so both antiType values must be 1 to 6 to
        // index it.
        if (attacker.antiType < 1 || attacker.antiType > 6 || target.antiType < 1 || target.antiType > 6)
        {
            return;
        }

        int owner = attacker.playerID;
        // The row is the attacker type and the column the target type, both made zero-based:
        // attacker 1 against target 2 reads TypeMap[0,1], which is MOST.
        DamageType type = TypeMap[attacker.antiType - 1, target.antiType - 1];

        if (!dataDict.ContainsKey(owner))
        {
            dataDict[owner] = new Dictionary<DamageType, float>();
        }

        if (!dataDict[owner].ContainsKey(type))
        {
            dataDict[owner][type] = 0;
        }

        dataDict[owner][type] += damage;

    }

    public float GetDamage(int playerid, DamageType type)
    {
        if (dataDict.ContainsKey(playerid) && dataDict[playerid].ContainsKey(type))
        {
            return dataDict[playerid][type];
        }

        return 0;
    }

    public string GetDamageStr(int playerid, DamageType type)
    {
        float value = GetDamage(playerid, type);

        // The cast truncates toward zero, so 12.9 is shown as "12".
        return ((int)value).ToString();

    }

    public void ShowResult()
    {
        string debugStr = string.Empty;
        // _COUNT equals the number of real categories, so the columns run from MOST through LEAST.
        for (int i = 0; i < (int)DamageType._COUNT; i++)
        {
            debugStr += string.Format("\t{0}", (DamageType)i);
        }
        debugStr += "\n";

        // Rows follow dictionary enumeration order, not sorted player IDs.
        foreach (int id in dataDict.Keys)
        {
            debugStr += id.ToString();

            for (int i = 0; i < (int)DamageType._COUNT; i++)
            {
                debugStr += string.Format("\t{0}", GetDamage(id, (DamageType)i));
            }
            debugStr += "\n";

        }

        Debug.Log(debugStr);
    }

    //exg사용자 공격타입 = 배경안광뢰풍영 (1~6)
    public enum DamageType
    {
        MOST, //대폭발탄
        MORE, //강
        MIDDLE, //보통
        LESS, //약
        LEAST, //미약
        _COUNT,

    }

    public static DamageType[,] TypeMap = new DamageType[6, 6]
    {
        { DamageType.MIDDLE, DamageType.MOST, DamageType.MIDDLE, DamageType.LEAST, DamageType.LESS, DamageType.MORE },
        { DamageType.LEAST, DamageType.MIDDLE, DamageType.MOST, DamageType.MIDDLE, DamageType.LESS, DamageType.MORE },
        { DamageType.MIDDLE, DamageType.LEAST, DamageType.MIDDLE, DamageType.MOST, DamageType.MORE, DamageType.LESS },
        { DamageType.MOST, DamageType.MIDDLE, DamageType.LEAST, DamageType.MIDDLE, DamageType.MORE, DamageType.LESS },
        { DamageType.MORE, DamageType.MORE, DamageType.LESS, DamageType.LESS, DamageType.MIDDLE, DamageType.MIDDLE },
        { DamageType.LESS, DamageType.LESS, DamageType.MORE, DamageType.MORE, DamageType.MIDDLE, DamageType.MIDDLE },

    };


}
