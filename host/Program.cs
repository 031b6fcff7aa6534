// The start: does the engine's part (the scene, frames of 1/30 s, taps) and calls each job's entry point
// with input from a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class Program
{
    const float FrameTime = 1f / 30;
    static bool realTime;

    public static int Main(string[] args)
    {
        // With no arguments the command is empty; it matches no branch and falls through to the
        // usage text.
        string command = args.Length > 0 ? args[0] : "";
        // Each command checks its own argument count: replay and connect need exactly two, track
        // three, and level two or three, where the third is the server URL.
        if (command == "replay" && args.Length == 2) { Replay(JObject.Parse(File.ReadAllText(args[1]))); }
        else if (command == "level" && args.Length >= 2) { Level(JObject.Parse(File.ReadAllText(args[1])), args.Length > 2 ? args[2] : null); }
        else if (command == "track" && args.Length == 3) { Track(args[1], JObject.Parse(File.ReadAllText(args[2]))); }
        else if (command == "connect" && args.Length == 2) { Connect(args[1]); }
        else
        {
            // An unknown command or a wrong count prints usage and exits with 1; every handled
            // command returns 0.
            Console.WriteLine("commands:\n  replay FILE\n  level FILE [WS_URL]\n  track URL FILE\n  connect WS_URL");
            return 1;
        }
        return 0;
    }

    /// <summary>The scene's objects with their scripts; the server URL is a scene field.</summary>
    public static void Scene(string wsUrl)
    {
        Engine.Reset();
        // Only a server URL turns on real time, which makes Run sleep after each frame; Track
        // turns it on afterwards by itself.
        realTime = wsUrl != null;
        // Each type gets its own GameObject named after the type, so the instance getters that
        // search with FindObjectOfType find these objects.
        foreach (Type type in new[] { typeof(DFE), typeof(GameCamera), typeof(IngamePage), typeof(GamePlayback), typeof(RoomClient), typeof(MyTracking), typeof(BuildSettings), typeof(CloudNet) })
        {
            new GameObject(type.Name).AddComponent(type);
        }
        // This must come after the loop, since BuildSettings.instance finds the component created
        // there.
        BuildSettings.instance.BraneVioID = "host";
        // With no server, the client's url stays null.
        new GameObject("WebSocketClient").AddComponent<WebSocketClient>().url = wsUrl;
    }

    public static void Run(float seconds)
    {
        // Half a frame is taken off the end so float error does not add a frame: if each frame
        // adds 1/30 s, Run(1) runs 30 frames, not 31 when the sum lands just below 1, and
        // Run(FrameTime) runs exactly one frame.
        for (float end = Time.time + seconds - FrameTime / 2; Time.time < end;)
        {
            Engine.RunFrame(FrameTime);
            // The 10 ms sleep per frame is the only difference real time makes in this loop.
            if (realTime) { Thread.Sleep(10); }
        }
    }

    static void Replay(JObject file)
    {
        Scene(null);
        // The room entry becomes the room dictionary and room_type an int for BeginPlayback.
        GamePlayback.BeginPlayback(file["room"].ToObject<Dictionary<string, object>>(), (int)file["room_type"]);
        // Frames run for the playback's length plus 0.1 s, and only if playback started; otherwise
        // the troops and room are printed at once.
        if (GamePlayback.IsPlayback()) { Run(GamePlayback.instance.durationTime + 0.1f); }
        PrintTroops();
        foreach (KeyValuePair<string, object> pair in Singleton<RoomData>.Instance.values)
        {
            // Byte arrays print as dash-separated hex pairs, such as 0A-FF; other values print
            // through ToString.
            object value = pair.Value is byte[] bytes ? BitConverter.ToString(bytes) : pair.Value;
            // Newlines and spaces are removed, so each room value stays on one output line.
            Console.WriteLine("room " + pair.Key + " = " + value.ToString().Replace("\n", "").Replace(" ", ""));
        }
        DFE.instance.LeaveGame(true);
        // LeaveGame has just called GamePlayback.Quit, so this reports whether playback is still
        // on after quitting.
        Console.WriteLine("playback: " + GamePlayback.IsPlayback());
    }

    static void Level(JObject file, string wsUrl)
    {
        Scene(wsUrl);
        // The result bar exists, hidden, before the level starts.
        GameObject bar = ResultBar();
        // In real time, one second of frames runs before the level is entered.
        if (realTime) { Run(1); }
        Singleton<PveEntranceRecord>.Instance.Enter(file["players"].ToObject<List<JToken>>());
        // The skills entry holds [time, playerID] pairs; sorting them by time lets the loop below
        // take due ones from the front. Without a skills entry the list is empty.
        List<JToken> skills = file["skills"] == null ? new List<JToken>() : file["skills"].OrderBy(s => (float)s[0]).ToList();
        while (Time.time < (float)file["end"])
        {
            // Every skill due by the current time fires before the next frame, so two skills at
            // 0.5 s both fire at the first check where Time.time has reached 0.5.
            while (skills.Count > 0 && (float)skills[0][0] <= Time.time)
            {
                PlayerSyncData player = DFE.instance.GetPlayerSyncData((int)skills[0][1]);
                // A silenced hero is only reported; the skill is still sent.
                if (player != null && player.boss.silenced) { Console.WriteLine("hero of player " + player.playerID + " is silenced"); }
                IngamePage.Instance.onRoomSkill((int)skills[0][1]);
                skills.RemoveAt(0);
            }
            // One frame runs per pass, until the file's end time.
            Run(FrameTime);
        }
        PrintTroops();
        bar.GetComponent<SingleResultBar>().Show((bool)file["win"]);
        // 1.5 s of frames run after Show before the bar is printed.
        Run(1.5f);
        PrintBar(bar);
        foreach (JToken tap in file["taps"] ?? new JArray())
        {
            // Each tap names a child of sprBar, such as btn_continue; UIButton.Tap returns whether
            // the tap reached anything.
            bool reached = UIButton.Tap(bar.transform.Find("sprBar/" + tap).gameObject);
            Console.WriteLine("tap " + tap + (reached ? "" : ": reaches nothing"));
            Run(2.5f);
            PrintBar(bar);
            Console.WriteLine("troops: " + (DFE.instance.teamA.Count + DFE.instance.teamB.Count) + ", level cleared: " + Singleton<PveEntranceRecord>.Instance.cleared);
        }
        // LeaveGame runs only while DFE still has players registered.
        if (DFE.instance.playerSyncDataDic.Count > 0) { DFE.instance.LeaveGame(true); }
    }

    static void Track(string url, JObject file)
    {
        Scene(null);
        // Scene(null) turned real time off; it is switched on here so that frames sleep while the
        // tracking calls run.
        realTime = true;
        CloudNet.instance.trackingServer = url;
        JObject login = (JObject)file["login"];
        // The player id is set before Login, which receives the same id.
        Singleton<PlayerData>.Instance.id = (int)login["user_id"];
        Singleton<MyABTest>.Instance.tag = (string)file["tag"];
        MyTracking.instance.Login((int)login["user_id"], (string)login["channel"], (string)login["device_id"], (string)login["account_id"],
            (string)login["open_info"], (string)login["login_ip"], (string)login["country"], (bool)login["is_new"], (string)login["ab_test"]);
        foreach (JToken e in file["events"] ?? new JArray())
        {
            // A missing value is passed as null instead of being converted.
            MyTracking.instance.Event((string)e["id"], (string)e["label"], e["value"] == null ? null : e["value"].ToObject<object>());
        }
        // At least one frame runs. After that, frames continue while any coroutine is running, up
        // to 300 frames, which is 10 s of game time.
        for (int i = 0; i < 300 && (i == 0 || Engine.RunningCoroutines > 0); i++) { Run(FrameTime); }
        Console.WriteLine("posts done");
    }

    static void Connect(string wsUrl)
    {
        Scene(wsUrl);
        // Two seconds of frames run before the server data is read.
        Run(2);
        ServerData data = Singleton<ServerData>.Instance;
        // A null notice list prints as empty.
        Console.WriteLine("notice: " + string.Join(" | ", data.notice ?? new List<string>()));
        // At most five notifications are printed, and the loop stops as soon as data.notification
        // is null.
        for (int i = 0; i < 5 && data.notification != null; i++) { Console.WriteLine("notification: " + (ServerData.GetSystemNotification() ?? "(none)")); }
        Console.WriteLine("season left: " + data.SeasonLeftTime());
        // Every public field whose name ends in List is printed with its element count.
        foreach (System.Reflection.FieldInfo f in typeof(ServerData).GetFields().Where(f => f.Name.EndsWith("List")))
        {
            Console.WriteLine(f.Name + ": " + ((System.Collections.ICollection)f.GetValue(data)).Count);
        }
        foreach (MailInfo mail in data.mailList) { Console.WriteLine("mail: " + mail.title + " - " + mail.content); }
    }

    public static void PrintTroops()
    {
        // Troops are children of the battle object; children without a Troop are skipped.
        Transform field = DFE.instance.transform;
        for (int i = 0; i < field.childCount; i++)
        {
            Troop t = field.GetChild(i).GetComponent<Troop>();
            if (t == null) { continue; }
            // Positions print with one decimal and factors with two; a troop with no state shows a
            // dash.
            Console.WriteLine(string.Format("player {0} troop {1} net {2} {3} at ({4:0.#},{5:0.#}) hp {6} alive {7} speed {8:0.##} move {9:0.##} state {10} silenced {11} hidden {12}",
                t.playerID, t.troopId, t.netId, t.isLeft ? "left" : "right", t._x, t._y, t.hp, t.isAlive, t.speedFactor, t.moveFactor,
                t.state == null ? "-" : t.state.GetType().Name, t.silenced, t.untargetable));
        }
    }

    /// <summary>The result bar prefab: a tree of GameObjects with NGUI's scripts.</summary>
    public static GameObject ResultBar()
    {
        GameObject bar = new GameObject("SingleResultBar");
        Transform sprBar = Node("sprBar", bar.transform, typeof(UIWidget));
        // The continue button has its label directly under it.
        Node("Label_txt", Node("btn_continue", sprBar, typeof(UIButton), typeof(BoxCollider)), typeof(UILabel));
        Transform bonus = Node("btn_extra_bonus", sprBar, typeof(UIButton), typeof(BoxCollider), typeof(ParticleVector));
        Transform effect = Node("effectNode", bonus, typeof(ParticleSystem));
        // The bonus button's label sits deeper, at effectNode/text/Label_txt, which is where
        // PrintBar looks when a button has no direct label.
        Node("Label_txt", Node("text", effect), typeof(UILabel));
        // The bonus button's ParticleVector gets the effect node's particle system.
        bonus.GetComponent<ParticleVector>().particles = new[] { effect.GetComponent<ParticleSystem>() };
        Node("sprBG", sprBar, typeof(UIWidget));
        // SingleResultBar is added only after the whole tree exists.
        bar.AddComponent<SingleResultBar>();
        // The bar starts inactive, which PrintBar shows as (hidden).
        bar.SetActive(false);
        return bar;
    }

    /// <summary>
    /// Creates a named child with the given scripts and returns its transform, so calls can nest.
    /// </summary>
    static Transform Node(string name, Transform parent, params Type[] scripts)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        foreach (Type type in scripts) { go.AddComponent(type); }
        return go.transform;
    }

    public static void PrintBar(GameObject bar)
    {
        Console.WriteLine("bar at " + bar.transform.localPosition + (bar.activeSelf ? "" : " (hidden)"));
        foreach (string name in new[] { "btn_continue", "btn_extra_bonus" })
        {
            Transform button = bar.transform.Find("sprBar/" + name);
            // Buttons that are inactive in the hierarchy are left out, which includes all of them
            // while the bar is hidden.
            if (!button.gameObject.activeInHierarchy) { continue; }
            Transform label = button.Find("Label_txt") ?? button.Find("effectNode/text/Label_txt");
            // Only the bonus button reports whether its particle effect is playing.
            Console.WriteLine(string.Format("  {0} at x {1} \"{2}\" collider {3}", name, button.localPosition.x, label.GetComponent<UILabel>().text,
                button.GetComponent<UIButton>().isEnabled ? "on" : "off") + (name == "btn_continue" ? "" : " effect " + button.Find("effectNode").GetComponent<ParticleSystem>().isPlaying));
        }
    }
}
