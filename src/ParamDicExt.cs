/*
 * Returns defaultValue for a null dictionary or a missing key; otherwise converts the stored value
 * with Convert.ChangeType.
 */
using System;
using System.Collections.Generic;

public static class ParamDicExt
{
    public static T GetValue<T>(this Dictionary<string, object> dic, string key, T defaultValue)
    {
        object value;
        if (dic == null || !dic.TryGetValue(key, out value)) { return defaultValue; }
        return (T)Convert.ChangeType(value, typeof(T));
    }
}
