/*
 * Post-battle result bar with a continue/restart button and an optional ad-reward button. Show
 * sets labels and visibility, decides from ad readiness and config whether to offer the bonus,
 * lays out the buttons and starts a slide-in coroutine. The bonus is granted directly to players
 * with the no-ad VIP right and otherwise after a rewarded video, then requested from the server.
 * While enabled the bar listens for view-to-front notifications to pause or resume the bonus
 * button's effect.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;

public class SingleResultBar : MonoBehaviour
{
    private UIButton btnContinue;
    private UIButton btnExtraBonus;
    private UIWidget sprBar;
    private UIWidget sprBG;
    private UILabel lblContinue;
    private UILabel lblBonus;
    private ParticleVector pvExtraBonus;
    private Transform effectNode;

    private bool isExtraRewardAvailable = false;
    private bool isWin = false;

    /// <summary>
    /// Created on the first Show with the argument 2 and reused on later shows.
    /// </summary>
    public AdBonus extraBonus;

    /// <summary>
    /// Looks up widgets by fixed child paths, so the prefab hierarchy has to match them exactly.
    /// </summary>
    private void Awake()
    {
        btnContinue = transform.Find("sprBar/btn_continue").GetComponent<UIButton>();
        btnExtraBonus = transform.Find("sprBar/btn_extra_bonus").GetComponent<UIButton>();
        lblContinue = btnContinue.transform.Find("Label_txt").GetComponent<UILabel>();
        lblBonus = btnExtraBonus.transform.Find("effectNode/text/Label_txt").GetComponent<UILabel>();
        sprBar = transform.Find("sprBar").GetComponent<UIWidget>();
        sprBG = transform.Find("sprBar/sprBG").GetComponent<UIWidget>();
        pvExtraBonus = btnExtraBonus.GetComponent<ParticleVector>();
        effectNode = pvExtraBonus.transform.Find("effectNode");
    
        btnContinue.onClick.Add(new EventDelegate(OnClickRestart));
        btnExtraBonus.onClick.Add(new EventDelegate(OnClickExtraBonus));
    }

    private void OnEnable()
    {
        // Added on enable and removed on disable, so a hidden bar ignores view changes.
        Singleton<NotificationCenter>.Instance.AddListener(NotificationID.VIEW_BRING_TO_FRONT, OnViewBringToFront);
    }

    private void OnDisable()
    {
        Singleton<NotificationCenter>.Instance.RemoveListener(NotificationID.VIEW_BRING_TO_FRONT, OnViewBringToFront);
    }

    public void Show(bool win)
    {
        isWin = win;
        gameObject.SetActive(true);
        btnContinue.gameObject.SetActive(!win);//only for not win

        if (DFE.instance.embattleBattle)
        {
            btnContinue.gameObject.SetActive(false);//设置玩家匹配对战失败时隐藏return 按钮
        }

        // Hides the bonus button first; it is shown again below only once availability is known.
        SetExtraBonus(false);
        ObscuredBool valueVideoAfterBattle = Grid.HasVIPRights(Singleton<PlayerData>.Instance.charge, VIPRights.no_ad);
        bool adReady = AdBridge.isVideoInterstitialReady || AdBridge.isRewardedVideoReady;

        lblContinue.text = isWin ? Localization.Get("btn-continue") : Localization.Get("btn-restart");
        // VIP players see just the bonus title; others see it wrapped in the free-gold text.
        lblBonus.text = valueVideoAfterBattle ? Localization.Get("extra-bonus-title") : Localization.Format("free-gold-content", Localization.Get("extra-bonus-title"));

        // Stops any running ShowAnim or DisableConfirm from an earlier show before the animation
        // restarts.
        StopAllCoroutines();
        if (extraBonus == null)
        {
            extraBonus = new AdBonus(2);
        }

        // Offered only when the AdBonus, the config flag and at least one ad type are all ready,
        // even for VIP players.
        isExtraRewardAvailable = extraBonus.IsAdReady() && BraneVioConfig.ShowExtraBonus && adReady;
        SetExtraBonus(isExtraRewardAvailable);

        StartCoroutine(ShowAnim());
    }

    /// <summary>
    /// Does nothing when neither button is active; otherwise it refreshes both widgets' anchors,
    /// waits 0.5 s and tweens the bar to (0, 116) over 0.5 s.
    /// </summary>
    System.Collections.IEnumerator ShowAnim()
    {
        transform.localPosition = Vector3.zero;
        if (btnContinue.isActiveAndEnabled || btnExtraBonus.isActiveAndEnabled)
        {
            sprBar.ResetAnchors();
            sprBar.UpdateAnchors();
            sprBG.ResetAnchors();
            sprBG.UpdateAnchors();
            yield return new WaitForSeconds(0.5f);

            TweenPosition.Begin(gameObject, 0.5f, new Vector3(0, 116));
        }
    }

    /// <summary>
    /// When shown, the BoxCollider is turned off while the button stays enabled; the layout is
    /// always recomputed so it follows the new visibility.
    /// </summary>
    void SetExtraBonus(bool isVisible)
    {
        btnExtraBonus.gameObject.SetActive(isVisible);
        if(isVisible)
        {
            pvExtraBonus.Play();
            BoxCollider boxCollider = btnExtraBonus.GetComponent<BoxCollider>();
            boxCollider.enabled = false;
            btnExtraBonus.isEnabled = true;
        }
        ResetButtonPos();
    }

    /// <summary>
    /// With both buttons visible the bonus button goes to x -140 and continue to 140; with one
    /// visible it is centred at 0. Both keep y and z from the continue button.
    /// </summary>
    void ResetButtonPos()
    {
        Vector3 newPos = btnContinue.transform.localPosition;
        if (btnExtraBonus.gameObject.activeInHierarchy)
        {
            if (btnContinue.gameObject.activeInHierarchy)
            {           
                newPos.x = -140;
                btnExtraBonus.transform.localPosition = newPos;
                newPos.x = 140;
                btnContinue.transform.localPosition = newPos;
            }
            else
            {
                newPos.x = 0;
                btnExtraBonus.transform.localPosition = newPos;
            }
        }
        else
        {
            newPos.x = 0;
            btnContinue.transform.localPosition = newPos;
        }
    }

    /// <summary>
    /// Opens the free-bonus popup on tab 1 if sharing is enabled, else on tab 3 if the other share
    /// flag is set, otherwise on the popup's own default.
    /// </summary>
    private void OnClickShare()
    {
        SoundManager.PlaySFX("Sounds/sfx/decide");
        GameObject obj = MyPage.RootPopUp("FreeBonusWin");

        FreeBonusWin script = obj.GetComponent<FreeBonusWin>();
        if (script != null)
        {
            if (BraneVioConfig.ShareEnable)
            {
                script.SetInitTab(1);
            }
            else if (BraneVioConfig.WechatShareEnable)
            {
                script.SetInitTab(3);
            }
        }
    }

    /// <summary>
    /// After a win this records the level and leaves the game; after a loss it restarts the PVE
    /// entrance.
    /// </summary>
    private void OnClickRestart()
    {
        SoundManager.PlaySFX("Sounds/sfx/decide");

        if (isWin)
        {
            PveRecordHelper.LevelRecord();
            DFE.instance.LeaveGame(true);
        }
        else
        {
            Singleton<PveEntranceRecord>.Instance.Restart();
        }
    }

    private void OnClickExtraBonus()
    {
        SoundManager.PlaySFX("Sounds/sfx/decide");
        ObscuredBool vip = Grid.HasVIPRights(Singleton<PlayerData>.Instance.charge, VIPRights.no_ad);

        // Turns off the bonus collider for 2 s so repeated taps cannot start the reward flow
        // twice.
        StartCoroutine(DisableConfirm());

        if (vip)
        {
            OnRewarded();
        }
        else
        {
            AdBridge.ShowRewardedVideo("AdsRewarded", OnRewarded);
        }
    }

    System.Collections.IEnumerator DisableConfirm()
    {
        BoxCollider col = btnExtraBonus.GetComponent<BoxCollider>();
        col.enabled = false;
        yield return new WaitForSeconds(2);
        col.enabled = true;
    }

    /// <summary>
    /// Requests the extra bonus with the same argument 2 as the AdBonus, hides the button and,
    /// after a win, also leaves the game through OnClickRestart.
    /// </summary>
    private void OnRewarded()
    {
        WebSocketClient.instance.GetExtraBonus(2);
        SetExtraBonus(false);

        if (isWin)
        {
            OnClickRestart();
        }
    }

    void OnViewBringToFront(Notification no)
    {
        if (no.id != NotificationID.VIEW_BRING_TO_FRONT)
        {
            return;
        }

        // Info 0 must be a string naming the view; IngamePage resumes the bonus effect and any
        // other view hides and stops it, in both cases only while the bonus button is active.
        string who = (string)no.GetInfo(0);
        bool isIngamePage = who.Equals("IngamePage");

        if(isIngamePage)
        {
            if(btnExtraBonus.gameObject.activeInHierarchy)
            {
                effectNode.gameObject.SetActive(true);
                pvExtraBonus.Play();
            }
        }
        else
        {
            if(btnExtraBonus.gameObject.activeInHierarchy)
            {
                effectNode.gameObject.SetActive(false);
                pvExtraBonus.Stop();
            }
        }
    }
}
