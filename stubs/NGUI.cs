// Stand-in for NGUI, the outside UI library: widgets without drawing or anchors, buttons that take taps
// through their collider, a position tween and the localization table.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    /// <summary>This stand-in has no anchors, so nothing moves.</summary>
    public void ResetAnchors() { }
    public void UpdateAnchors() { }
}

public class UIWidget : UIRect { }

public class UILabel : UIWidget
{
    public string text { get; set; }
}

public class EventDelegate
{
    public delegate void Callback();
    private Callback callback;
    public EventDelegate(Callback call) { callback = call; }
    public void Execute() { callback(); }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>The state of the button's collider.</summary>
    public bool isEnabled
    {
        get { Collider c = GetComponent<Collider>(); return c != null && c.enabled; }
        set { Collider c = GetComponent<Collider>(); if (c != null) { c.enabled = value; } }
    }

    /// <summary>Not NGUI API: a tap on the object, delivered only while it is active and its collider enabled.</summary>
    public static bool Tap(GameObject go)
    {
        Collider c = go.GetComponent<Collider>();
        UIButton button = go.GetComponent<UIButton>();
        if (!go.activeInHierarchy || c == null || !c.enabled || button == null) { return false; }
        foreach (EventDelegate d in button.onClick.ToArray()) { d.Execute(); }
        return true;
    }
}

public class TweenPosition : MonoBehaviour
{
    private Vector3 from, to;
    private float duration, elapsed;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.elapsed = 0;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = duration <= 0 || elapsed >= duration ? 1 : elapsed / duration;
        transform.localPosition = from + (to - from) * k;
        if (k >= 1) { enabled = false; }
    }
}

public static class Localization
{
    private static Dictionary<string, string> table;

    /// <summary>Reads Resources/Localization.txt, lines of key,text; an unknown key answers the key.</summary>
    public static string Get(string key)
    {
        if (table == null)
        {
            table = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>("Localization");
            foreach (string line in asset.text.Split('\n'))
            {
                int comma = line.IndexOf(',');
                if (comma > 0) { table[line.Substring(0, comma)] = line.Substring(comma + 1).TrimEnd('\r'); }
            }
        }
        string text;
        return table.TryGetValue(key, out text) ? text : key;
    }

    public static string Format(string key, params object[] args) { return string.Format(Get(key), args); }
}
