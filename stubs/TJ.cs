// Stand-in for the TJ SDK: ad, billing, remote config and analytics services. It shows no real
// ads and charges nothing; it logs each call and answers through the callers' callbacks.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace TJ.DevKit
{
    public enum EventType { 发放奖励, 不发奖励, 关闭, 没有广告 }
}

// Remote config.
public static class TJCfg
{
    public static bool adOpen = true;   // the config's ad switch

    // The config is always there, so the callback runs at once.
    public static void WaitForData(Action callback)
    {
        if (callback != null) callback();
    }
}

public static class TJCfgHelp
{
    public static bool TJCfgCanShowAD() { return TJCfg.adOpen; }
}

// Ads.
public static class TJAds
{
    public enum Tag { channel, gdt, ttad }
    public enum Place { BOTTOM, FullScreen_SS_loading }

    public class Param
    {
        public Place place;
        public Dictionary<TJ.DevKit.EventType, Action> cbi = new Dictionary<TJ.DevKit.EventType, Action>();
    }

    public static List<Tag> tags = new List<Tag>();   // configured ad networks
    public static bool rewardReady = true;
    public static bool rewardSkipped = false;   // a test sets it: the player closes the ad before its end

    public static void ShowBanner(Param p) { Debug.Log("TJAds.ShowBanner " + p.place); }
    public static void RemoveBanner() { Debug.Log("TJAds.RemoveBanner"); }
    public static void ShowNormal(Param p) { Debug.Log("TJAds.ShowNormal " + p.place); }
    public static bool RewardReady() { return rewardReady; }

    // A ready reward ad grants the reward (none when skipped) and then closes; otherwise there is no ad.
    public static void ShowReward(Param p)
    {
        Debug.Log("TJAds.ShowReward " + (rewardReady ? (rewardSkipped ? "skipped" : "rewarded") : "no ad"));
        if (rewardReady)
        {
            Fire(p.cbi, rewardSkipped ? TJ.DevKit.EventType.不发奖励 : TJ.DevKit.EventType.发放奖励);
            Fire(p.cbi, TJ.DevKit.EventType.关闭);
        }
        else
        {
            Fire(p.cbi, TJ.DevKit.EventType.没有广告);
        }
    }

    // Runs the callback for an event if the caller added one.
    internal static void Fire(Dictionary<TJ.DevKit.EventType, Action> cbi, TJ.DevKit.EventType e)
    {
        Action a;
        if (cbi != null && cbi.TryGetValue(e, out a) && a != null) a();
    }
}

// Billing.
public static class TJIap
{
    public class Product
    {
        public float price;
        public string name;
        public string description;
    }

    public class Param
    {
        public Product product = new Product();
        public Dictionary<TJ.DevKit.EventType, Action> cbi = new Dictionary<TJ.DevKit.EventType, Action>();
    }

    public static bool paid = false;   // answers unpaid unless a test sets it

    public static void Purchase(Param p)
    {
        Debug.Log("TJIap.Purchase " + p.product.name + " " + p.product.price.ToString(CultureInfo.InvariantCulture) + (paid ? " paid" : " not paid"));
        TJAds.Fire(p.cbi, paid ? TJ.DevKit.EventType.发放奖励 : TJ.DevKit.EventType.不发奖励);
    }
}

// App services.
public static class TJApp
{
    public static string channel = "";

    public static void ShowToast(string msg) { Debug.Log("Toast: " + msg); }
    public static void Quit() { Application.Quit(); }
}

// Analytics: each event is kept in records as one line, e.g. "Event gold_skip name=...".
public static class TJGsa
{
    public class Param
    {
        public string id;
        public Dictionary<string, string> dic = new Dictionary<string, string>();
    }

    public static List<string> records = new List<string>();

    public static void LevelStart(Param p) { Record("LevelStart", p); }
    public static void LevelFinish(Param p) { Record("LevelFinish", p); }
    public static void LevelFail(Param p) { Record("LevelFail", p); }
    public static void Event(Param p) { Record("Event", p); }

    static void Record(string kind, Param p)
    {
        string line = kind + " " + p.id;
        foreach (KeyValuePair<string, string> kv in p.dic) line += " " + kv.Key + "=" + kv.Value;
        records.Add(line);
        Debug.Log(line);
    }
}
