/*
 * Wraps an SDK's banner, interstitial, rewarded-video and purchase calls in a scene object
 * reachable through the static ins. Awake sets HasAds and AdsToggle from the config helper, while
 * adsOpen is filled in later by a callback once config data is ready. Start launches a coroutine
 * that shows a bottom banner after one second and then every show_banner_interval seconds, and
 * OnDestroy removes the banner. ShowReward and OnPayCallBack build a param whose cbi maps SDK
 * event types to handlers, so SDK events reach the caller's optional actions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using TJ.DevKit;
using UnityEngine.UI;
using EventType = TJ.DevKit.EventType;

public class Ads : MonoBehaviour {


    [HideInInspector]
    public bool AdsToggle;
    [HideInInspector]
    public bool HasAds;
    [HideInInspector]
    public bool HasPay;
    /// <summary>
    /// Set in Awake without a check, so a later Ads instance replaces an earlier one.
    /// </summary>
    public static Ads ins;

    private static bool adsOpen; //广告总开关,只控制自身广告
    private Coroutine showBannerCoroutine;

    /// <summary>
    /// 显示banner的时间间隔
    /// </summary>
    private float show_banner_interval = 60f;

    /// <summary>
    /// 渠道广告事件
    /// </summary>
    private static Action RewardOverEvent;
    private static Action NoRewardOverEvent;
    private static Action ADCloseEvent;

    private void Awake() {
        ins = this;
        // adsOpen stays at its default false until this callback runs, so HasSelfAD returns false
        // before then.
        TJCfg.WaitForData(() => {
            adsOpen = TJCfg.adOpen;
        });
        HasAds = TJCfgHelp.TJCfgCanShowAD();
        AdsToggle = HasAds;
    }

    private void Start() {
        showBannerCoroutine = StartCoroutine(ShowBannerLoop());
    }

    /// <summary>
    /// 是否有第三方广告
    /// </summary>
    /// <returns></returns>
    static bool HasChannelAD() {
        return TJAds.tags.Contains(TJAds.Tag.channel);
    }

    /// <summary>
    /// 是否有自身广告
    /// </summary>
    /// <returns></returns>
    static bool HasSelfAD() {
        return adsOpen && (TJAds.tags.Contains(TJAds.Tag.gdt) || TJAds.tags.Contains(TJAds.Tag.ttad));
    }

    /// <summary>
    /// 定时显示Banner
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowBannerLoop() {
        yield return new WaitForSeconds(1);
        ShowBanner();

        // Runs until Unity stops the coroutine, for example when this object is disabled or
        // destroyed.
        while (true) {
            yield return new WaitForSeconds(show_banner_interval);
            ShowBanner();
        }
    }

    /// <summary>
    /// 手机底部显示没有红点的横幅广告
    /// </summary>
    private void ShowBanner() {
        // HasAds is checked on each tick, so clearing it suppresses later banners while the loop
        // keeps waking every interval.
        if (HasAds) {
            TJAds.Param p = new TJAds.Param();
            p.place = TJAds.Place.BOTTOM;
            TJAds.ShowBanner(p);
            Debug.Log("调用ShowBanner方法");
        }
    }

    /// <summary>
    /// 显示普通广告
    /// </summary>
    public void ShowNormal() {
        if (HasAds) {
            TJAds.Param p = new TJAds.Param();
            TJAds.ShowNormal(p);
            Debug.Log("调用ShowNormal方法");
        }
    }

    /// <summary>
    /// 显示奖励视频
    /// </summary>
    /// 
    /// <param name="OnShowRewardSuccessEvent">当玩家点击奖励视频并且观看触发发放奖励的委托</param>
    public void ShowReward(Action OnShowRewardSuccessEvent = null) {
        if (HasAds) {
            TJAds.Param p = new TJAds.Param();
            // The null check lets callers omit the reward action, and the close and no-ad events
            // only show a toast.
            p.cbi.Add(EventType.发放奖励, delegate () {
                if (OnShowRewardSuccessEvent != null) {
                    OnShowRewardSuccessEvent();
                }
            });
            p.cbi.Add(EventType.关闭, delegate () {
                TJApp.ShowToast("广告被关闭");
            });
            p.cbi.Add(EventType.没有广告, delegate () {
                TJApp.ShowToast("暂无广告");
            });
            TJAds.ShowReward(p);
            Debug.Log("调用ShowReward方法");
        }
    }

    /// <summary>
    /// 支付，点击触发
    /// </summary>
    /// <param name="price">价格</param>
    /// <param name="itemName">商品名称</param>
    /// <param name="description">商品描述</param>
    /// <param name="OnPayFinishCallBack">支付完成的回调</param>
    ///<param name="OnPayFailedCallBack">支付失败的回调</param>
    public void OnPayCallBack(float price, string itemName, string description, Action OnPayFinishCallBack,
    Action OnPayFailedCallBack = null) {
        // Unlike the ad methods, a purchase is not gated by HasAds or HasPay.
        TJIap.Param p = new TJIap.Param();
        p.product.price = price;
        p.product.name = itemName;
        p.product.description = description;
        //每次支付添加一次对应的回调
        p.cbi.Add(EventType.发放奖励, delegate () {
            if (OnPayFinishCallBack != null) {
                OnPayFinishCallBack();
            }
        });
        // The failure handler is optional, so a failed payment with no callback does nothing here.
        p.cbi.Add(EventType.不发奖励, delegate () {
            if (OnPayFailedCallBack != null) {
                OnPayFailedCallBack();
            }
        });
        TJIap.Purchase(p);
    }

    void OnDestroy() {
        // Banners shown by the loop are removed when this object goes away.
        TJAds.RemoveBanner();
    }
}
