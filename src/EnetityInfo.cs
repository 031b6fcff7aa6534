/*
 * Holds one entity's stats and its skills as JSON strings; instances are reused through PoolBase.
 */
using System.Collections.Generic;

public class EnetityInfo
{
    public int id;
    public string name;
    public int damageType;
    public bool hidden;
    public int antiType;
    public int cost;
    public int income;
    public int population;
    public int hp;
    public int armorTypeID;
    public int armor;
    public float moveSpeed;
    public int damage1;
    public int damage2;
    public float range;
    public float weaponSpeed;
    public int critical;
    public int dodge;
    public int anti_dodge;
    public int anti_cri;
    public int anti_cri_damage;
    public string ss;
    public string wss;
    public string hwss;
    public string spDesc;
    public int chip;
    public int antagonism;
    public int glyphsLv;
    public List<string> skills = new List<string>();

    public static EnetityInfo Obtain()
    {
        return PoolBase<EnetityInfo>.Obtain();
    }

    public void Release()
    {
        // Release empties only the skills list; every other field keeps its last value until it is
        // set again after Obtain.
        skills.Clear();
        PoolBase<EnetityInfo>.Release(this);
    }

    public void PushSkill(string json)
    {
        // The JSON is stored unparsed, and duplicates are kept.
        skills.Add(json);
    }
}
