/*
 * Holds a skill level constant and builds float lists from arguments.
 */
using System.Collections.Generic;

public class GlobalConfig
{
    public const int SKILL_EVOLVE_LEVEL_NEED = 5;

    public static List<float> FloatList(params float[] values)
    {
        return new List<float>(values);
    }
}
