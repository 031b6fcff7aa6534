using System.Collections.Generic;

/// <summary>
/// A hero's active skill, one row of Resources/HeroSkill.json; the skill id is the hero's troop id.
/// </summary>
public class ActiveSkillInfo
{
    public const int ACT_SKI_TIME_SLOW = 1001;
    public const int ACT_SKI_CHARGE_ATTACK = 1002;
    public const int ACT_SKI_SHURIKEN = 1003;
    public const int ACT_SKI_SWORD_SPIRIT = 1004;
    public const int ACT_SKI_DRAGON = 1005;
    public const int ACT_SKI_FALLING_STONE = 1006;
    public const int ACT_SKI_TORNADO = 1007;
    public const int ACT_SKI_THUNDER_CLAP = 1008;
    public const int ACT_SKI_GATE_OF_BABYLON = 1009;
    public const int ACT_SKI_1010 = 1010;
    public const int ACT_SKI_1011 = 1011;
    public const int ACT_SKI_1012 = 1012;
    public const int ACT_SKI_1013 = 1013;

    public int skillID;
    public float damage;
    public float damage_add;
    public float area;
    public float speed;
    public float[] evo_real_param;
    public Dictionary<string, object> paramDic = new Dictionary<string, object>();

    /// <summary>
    /// The value at a level: base plus add for each level above the first.
    /// </summary>
    public static float RealValue(float baseValue, float add, int level)
    {
        return baseValue + add * (level - 1);
    }
}
