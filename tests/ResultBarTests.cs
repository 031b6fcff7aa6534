/*
 * Checks the end-of-level bar of a two-player PVE match: which of its continue and extra-bonus
 * buttons appear, where they sit, and what tapping them does. Level builds a fresh scene and bar,
 * enters the level and redirects the console into log, so server requests and ad calls can be
 * searched. It then shows the bar and lets 1.5 seconds run. The helpers read buttons under sprBar
 * through the static bar field, which each Level call replaces.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ResultBarTests
{
    static GameObject bar;
    static StringWriter log;

    static SingleResultBar Level(bool win)
    {
        Scene.New();
        bar = Program.ResultBar();
        Singleton<PveEntranceRecord>.Instance.Enter(new System.Collections.Generic.List<Newtonsoft.Json.Linq.JToken> {
            Newtonsoft.Json.Linq.JObject.Parse(P.Json(1, true, 1013, 1, 21)), Newtonsoft.Json.Linq.JObject.Parse(P.Json(2, false, 1013, 1, 31)) });
        log = new StringWriter();
        Console.SetOut(log);
        bar.GetComponent<SingleResultBar>().Show(win);
        Program.Run(1.5f);
        return bar.GetComponent<SingleResultBar>();
    }

    static Transform Button(string name) { return bar.transform.Find("sprBar/" + name); }
    static bool Tap(string name) { return UIButton.Tap(Button(name).gameObject); }
    /// <summary>
    /// Gives a button's x position as text, or '-' when it is not active in the hierarchy, so one
    /// string array can state a whole layout.
    /// </summary>
    static string Shown(string name) { return Button(name).gameObject.activeInHierarchy ? Button(name).localPosition.x.ToString() : "-"; }

    [Fact]
    public void LossShowsRestartAndBonusThatAsksTheServerOnce()
    {
        Level(false);
        Assert.Equal(116f, bar.transform.localPosition.y);
        Assert.Equal(new[] { "140", "-140", "Restart" }, new[] { Shown("btn_continue"), Shown("btn_extra_bonus"), Button("btn_continue/Label_txt").GetComponent<UILabel>().text });
        Assert.True(Tap("btn_extra_bonus"));
        Assert.False(Tap("btn_extra_bonus"));
        Assert.Equal("-", Shown("btn_extra_bonus"));
        Assert.Contains("ad: rewarded video", log.ToString());
        // Splitting on the command name gives two pieces. That means exactly one GET_EXTRA_BONUS
        // request despite the second tap.
        Assert.Equal(2, log.ToString().Split("GET_EXTRA_BONUS").Length);
        Troop first = DFE.instance.teamA[0];
        Assert.True(Tap("btn_continue"));
        Assert.NotSame(first, DFE.instance.teamA[0]);
        // Restart rebuilds the battle as new objects: one hero and one unit per player gives four
        // troops again.
        Assert.Equal(4, DFE.instance.teamA.Count + DFE.instance.teamB.Count);
    }

    [Fact]
    public void WinShowsTheBonusAloneAndLeavesTheLevel()
    {
        Level(true);
        Assert.Equal(new[] { "-", "0" }, new[] { Shown("btn_continue"), Shown("btn_extra_bonus") });
        Tap("btn_extra_bonus");
        Assert.True(Singleton<PveEntranceRecord>.Instance.cleared);
        Assert.Empty(DFE.instance.teamA);
    }

    [Fact]
    public void NoAdVipAndEmbattle()
    {
        AdBridge.isRewardedVideoReady = false;
        Level(false);
        // Readiness is restored right after Level so the flag does not leak into later tests. With
        // no ad, the continue button moves to the centre and the bonus hides.
        AdBridge.isRewardedVideoReady = true;
        Assert.Equal(new[] { "0", "-" }, new[] { Shown("btn_continue"), Shown("btn_extra_bonus") });
        // With a charge of 300 the bonus is taken without an ad. Level replaces log, so the checks
        // below search only this second run.
        Singleton<PlayerData>.Instance.charge = 300;
        Level(false);
        Assert.Equal("Extra bonus", Button("btn_extra_bonus/effectNode/text/Label_txt").GetComponent<UILabel>().text);
        Tap("btn_extra_bonus");
        Singleton<PlayerData>.Instance.charge = 0;
        Assert.Contains("GET_EXTRA_BONUS", log.ToString());
        Assert.DoesNotContain("ad: rewarded video", log.ToString());
        Scene.New();
        bar = Program.ResultBar();
        DFE.instance.embattleBattle = true;
        bar.GetComponent<SingleResultBar>().Show(false);
        Assert.Equal("-", Shown("btn_continue"));
    }

    [Fact]
    public void BonusEffectPlaysOnlyWhileTheGamePageIsInFront()
    {
        Level(false);
        Transform effect = Button("btn_extra_bonus/effectNode");
        MyPage.RootPopUp("FreeBonusWin");
        Assert.False(effect.gameObject.activeSelf || effect.GetComponent<ParticleSystem>().isPlaying);
        Singleton<NotificationCenter>.Instance.PostNotification(NotificationID.VIEW_BRING_TO_FRONT, "IngamePage");
        Assert.True(effect.gameObject.activeSelf && effect.GetComponent<ParticleSystem>().isPlaying);
    }
}
