/*
 * Wraps Newtonsoft.Json for parsing, serializing and converting any object through a JToken, and
 * reads times that arrive either as Unix milliseconds or as text.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DataParser
{
    public static T DeserializeObject<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    }

    public static string ObjectToJson(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    public static T ToObject<T>(object obj)
    {
        // An existing JToken is used as it is; any other object is converted to one first.
        JToken token = obj as JToken ?? JToken.FromObject(obj);
        return token.ToObject<T>();
    }

    /// <summary>
    /// A number is Unix milliseconds, a string is parsed; both give local time.
    /// </summary>
    public static DateTime ParseDateTime(object obj)
    {
        JValue value = obj as JValue;
        // A JValue is unwrapped, so a JSON string or number inside it takes the matching branch
        // below.
        if (value != null) { obj = value.Value; }
        if (obj is string)
        {
            return DateTime.Parse((string)obj);
        }
        return DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(obj)).LocalDateTime;
    }
}
