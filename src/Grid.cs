using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The VIP table of Resources/VIP.json: the charge each level needs and the rights it gives.
/// </summary>
public class Grid
{
    private class VIPLevel
    {
        public int charge;
        public List<VIPRights> rights;
    }

    private static List<VIPLevel> levels;

    public static bool HasVIPRights(int charge, VIPRights right)
    {
        if (levels == null)
        {
            levels = DataParser.DeserializeObject<List<VIPLevel>>(Resources.Load<TextAsset>("VIP").text);
        }
        VIPLevel reached = null;
        foreach (VIPLevel level in levels)
        {
            if (charge >= level.charge) { reached = level; }
        }
        return reached != null && reached.rights.Contains(right);
    }
}
