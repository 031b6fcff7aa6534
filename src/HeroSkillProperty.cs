/*
 * Loads Resources/HeroSkill.json once, on the first lookup, into a dictionary keyed by skillID,
 * and answers all later lookups from that dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroSkillProperty
{
    private Dictionary<int, ActiveSkillInfo> skills;

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public ActiveSkillInfo GetHeroActiveSkill(int id)
    {
        if (skills == null)
        {
            skills = new Dictionary<int, ActiveSkillInfo>();
            string json = Resources.Load<TextAsset>("HeroSkill").text;
            foreach (ActiveSkillInfo info in DataParser.DeserializeObject<List<ActiveSkillInfo>>(json))
            {
                // If two rows share a skillID, the later row wins.
                skills[info.skillID] = info;
            }
        }
        ActiveSkillInfo skill;
        return skills.TryGetValue(id, out skill) ? skill : null;
    }
}
