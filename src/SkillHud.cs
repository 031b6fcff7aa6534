using UnityEngine;

/// <summary>
/// Shows which hero skill fired.
/// </summary>
public class SkillHud
{
    public void Init(int heroId, int skillLv)
    {
        Debug.Log(string.Format("skill {0} Lv{1}", heroId, skillLv));
    }
}
