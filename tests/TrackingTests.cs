/*
 * Checks that MyTracking posts login and event data to the tracking server as a form field named
 * content that holds JSON. Listen finds a free loopback port by briefly binding a TcpListener to
 * port 0. It starts an HttpListener there and, after resetting the scene, points CloudNet's
 * tracking server at it. Posted blocks for one request, answers it and parses that field.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Web;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class TrackingTests
{
    static HttpListener listener;

    static string Listen()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/track/";
        free.Stop();
        listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Scene.New();
        CloudNet.instance.trackingServer = url;
        return url;
    }

    static JObject Posted()
    {
        HttpListenerContext context = listener.GetContext();
        string form = new StreamReader(context.Request.InputStream).ReadToEnd();
        context.Response.Close();
        return JObject.Parse(HttpUtility.ParseQueryString(form)["content"]);
    }

    [Fact]
    public void LoginAndEventsArePosted()
    {
        Listen();
        Singleton<PlayerData>.Instance.id = 7;
        Singleton<MyABTest>.Instance.tag = "B";
        MyTracking.instance.Login(7, "web", "d", "a", "{}", "127.0.0.1", "KR", true, "B");
        JObject login = Posted();
        // imei is expected to be posted as JSON null.
        Assert.Equal(new object[] { "login", 7, "KR", true, JTokenType.Null }, new object[] { (string)login["type"], (int)login["userid"], (string)login["country"], (bool)login["is_new"], login["imei"].Type });
        MyTracking.instance.Event("battle", "win", 3);
        JObject e = Posted();
        // userid and sample come from the PlayerData and MyABTest values set above, not from the
        // Event arguments.
        Assert.Equal(new object[] { "battle", "win", 3, 7, "B" }, new object[] { (string)e["event"], (string)e["label"], (int)e["value"], (int)e["userid"], (string)e["sample"] });
        listener.Stop();
    }

    [Fact]
    public void NothingIsPostedWithoutServerOrOnceDisabled()
    {
        Listen();
        MyTracking.instance.SetEnable(false);
        MyTracking.instance.Login(7, "web", "d", "a", "{}", "127.0.0.1", "KR", true, "B");
        MyTracking.instance.Event("battle");
        Engine.RunFrame(0.1f);
        // While disabled nothing is even started: no coroutine is running after a frame.
        Assert.Equal(0, Engine.RunningCoroutines);
        MyTracking.instance.SetEnable(true);
        CloudNet.instance.trackingServer = null;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        MyTracking.instance.Event("battle");
        Program.Run(0.5f);
        // Console output goes back to standard output so later tests are not captured here.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.DoesNotContain("TrackingPost", log.ToString());
        listener.Stop();
    }
}
