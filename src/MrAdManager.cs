/*
 * Runs the ad, review-prompt and redeem-code flows behind one static instance, and forwards level
 * and custom events to TJGsa. Awake loads the redeem flags and the review state from PlayerPrefs.
 * EnableCommentPanel then counts qualifying games and opens the review panel. CommentToChannel or
 * the close button writes the outcome back to PlayerPrefs. Rewards and errors report through
 * ShowTips, and each reward also plays PlayerCoinEffect and the main panel's coin animation. Most
 * ad calls are gated by isOpenAd, and the banner runs as a single repeating coroutine that
 * ShowBanner restarts and CloseBanner stops.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TJ.DevKit;
using UnityEngine;
using UnityEngine.UI;

public class MrAdManager : MonoBehaviour
{
    public bool isOpenComment = true;//如果不打开评论,后面的评论相关逻辑都不判断

    public Text tipsTxt;
    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to awaken is the one used.
    /// </summary>
    public static MrAdManager Instance;
    public RectTransform commitPanel;//评论引导面板
    public RectTransform commitBg;
    public bool isOpenAd = false;

    public RectTransform redeemPanel;//兑换面板
    public RectTransform redeemBg;
    public InputField redeemInput;//兑换输入框

    private string redeemFile = string.Empty;//0表示互推兑换次数,1表示激励兑换次数,2表示插屏兑换次数
    /// <summary>
    /// Holds one one-character flag per code type, split from redeemFile in Awake. The index order
    /// matches the head checks in RedeemCode.
    /// </summary>
    private string[] redeemType;//0表示n,1表示y,每种兑换码一次,用完后置为1.

    /// <summary>
    /// Saved under "Comment". Once it is 1, EnableCommentPanel stops counting for good.
    /// </summary>
    private int isCommented = 0;//玩家是否已经好评了 0表示未好评
    /// <summary>
    /// Never saved, so the count starts again from zero on each launch.
    /// </summary>
    private int gameTimes = 0;//如果评论了就清零gameTimes
    private int insertGameTimes = 0;//当前局数(没评论)
    /// <summary>
    /// Stored as unpadded "year,month,day" numbers by RecordCommentTime and parsed by IsCanComment
    /// and SetHadActiveComment.
    /// </summary>
    private string commentTime = "-";//达到评论时的时间年月日,用于判断跨天后第二次再弹.
    private Coroutine bannerCoroutine;//横幅广告每分钟请求  
    /// <summary>
    /// Built on first use and replayed afterwards, not rebuilt.
    /// </summary>
    private Sequence tipsSequence;
    public Image hutuiImg;
    public ParticleSystem coinEffect;

    #region 生命周期
    private void Awake()
    {
        Instance = this;

        // A missing key means nothing was redeemed yet, so all three types start as "n".
        if (PlayerPrefs.HasKey("REDEEM"))
        {
            redeemFile = PlayerPrefs.GetString("REDEEM");            
        }
        else
        {           
            redeemFile = "nnn" ;
        }
        // Each character of the stored string becomes one entry, so the array length follows the
        // saved string.
        redeemType = new string[redeemFile.Length];
        for (int i = 0; i < redeemType.Length; i++)
        {
            redeemType[i] = redeemFile.Substring(i, 1);
        }


        if (PlayerPrefs.HasKey("Comment"))
        {
            isCommented = PlayerPrefs.GetInt("Comment");
        }

        // Refreshes TodayIsComment from the saved day before IsCanComment ever reads it.
        SetHadActiveComment();//设置是否已经评论过
    }
    private void Start()
    {

    }

    private void Update()
    {
        // GetKey stays true on every frame the key is held, so Quit is requested repeatedly until
        // the app exits.
        if (Input.GetKey(KeyCode.Escape))
        {
            TJApp.Quit();//退出游戏
        }
    }
    #endregion

    #region 评论引导
    /// <summary>
    /// 开启评论,用游戏times来判断, 如果评论了就清零gameTimes
    /// </summary>
    public void EnableCommentPanel()
    {
        // Each guard returns silently. The counter moves only when ads are configured, the channel
        // is not "4399", both flags are on and no review has been given.
        if (!TJCfg.adOpen)
        {
            return;
        }
        if (TJApp.channel == "4399")
        {
            return;
        }
        if (!isOpenComment)
        {
            return;
        }
        if (!isOpenAd)
        {
            return;
        }
        if (isCommented == 0)
        {
            // Counting only happens when IsCanComment allows. Calls 1 to 3 raise gameTimes to 3,
            // and call 4 opens the panel and resets the counter to 0.
            if(IsCanComment())
            {
                gameTimes++;
                if (gameTimes >= 4)
                {
                    CommitMainBtnClick();
                    gameTimes = 0;
                }
            }  
        }
    }
    /// <summary>
    /// Starting at scale zero lets the OutBack tween pop the box in once the panel is active.
    /// </summary>
    private void CommitMainBtnClick()
    {
        //评论
        commitBg.localScale = Vector3.zero;
        commitPanel.gameObject.SetActive(true);
        commitBg.DOScale(1, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
        });
    }
    public void CommitBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
        CommentToChannel();
    }
    public void CommitPanelCloseClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
        // The panel is deactivated only after the 0.3s shrink finishes. Recording the time marks
        // today as prompted, so IsCanComment refuses further prompts until the date moves on.
        commitBg.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            commitPanel.gameObject.SetActive(false);
        });
        RecordCommentTime();//记录当前时间
    }
    /// <summary>
    /// Counts as a completed review as soon as the rating page is opened: the flag is saved, 500
    /// coins are animated and the panel closes. No time is recorded here, because isCommented = 1
    /// already stops EnableCommentPanel.
    /// </summary>
    public void CommentToChannel()
    {
        if (!isOpenAd)
        {
            return;
        }
        RateApp.RateGame();//去评论
        isCommented = 1;//设置已经评论过
        PlayerPrefs.SetInt("Comment", isCommented);
        Debug.Log("好评奖励 200金币 10生命");
        ShowTips("恭喜获得500镑");
        MrUIManager.Instance.mrMainPanel.CoinAnim(500);
        PlayerCoinEffect();
        commitBg.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            commitPanel.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// Uses the local clock. Setting TodayIsComment to 1 is what IsCanComment reads as already
    /// prompted today.
    /// </summary>
    public void RecordCommentTime()//记录是今天已经弹过
    {
        commentTime = System.DateTime.Now.Year.ToString() + "," + System.DateTime.Now.Month.ToString() + "," + System.DateTime.Now.Day.ToString();
        PlayerPrefs.SetString("CommentTime", commentTime);
        PlayerPrefs.SetInt("TodayIsComment", 1);
    }
    /// <summary>
    /// A "-" time means never prompted. Otherwise it returns true only when TodayIsComment is 0 and
    /// the current year, month or day is greater than the saved one, checked in that order. Every
    /// other case logs and returns false.
    /// </summary>
    private bool IsCanComment()
    {
        if (commentTime == "-")
        {
            return true;
        }
        string[] commentTimes = commentTime.Split(',');//取出是哪一天,跨天后才能展示
        int year = int.Parse(commentTimes[0]);
        int month = int.Parse(commentTimes[1]);
        int day = int.Parse(commentTimes[2]);
        if (PlayerPrefs.GetInt("TodayIsComment")==0)
        {
            //当前年月日都大于评论时的年月日
            if (System.DateTime.Now.Year > year)
                return true;
            if (System.DateTime.Now.Month > month)
                return true;
            if (System.DateTime.Now.Day > day)
                return true;
        }
         
        Debug.Log("今天已弹出过评论");
        return false;
    }
    /// <summary>
    /// Runs once from Awake. It sets TodayIsComment to 0 when no time is saved or any saved part is
    /// below today's, and to 1 otherwise. The parts are compared one by one, so a saved month 12,
    /// day 31 against month 1, day 1 of the next year passes on the year check.
    /// </summary>
    private void SetHadActiveComment()
    {
        if (PlayerPrefs.HasKey("CommentTime"))//取出以前弹出的时间
        {
            commentTime = PlayerPrefs.GetString("CommentTime");
        }
        else
        {
            commentTime = "-";
        }
        if (commentTime == "-")
        {
            PlayerPrefs.SetInt("TodayIsComment", 0);
            return;
        }
        string[] commentTimes = commentTime.Split(',');//取出是哪一天,跨天后才能展示
        int year = int.Parse(commentTimes[0]);
        int month = int.Parse(commentTimes[1]);
        int day = int.Parse(commentTimes[2]);
        //当前年月日都大于评论时的年月日
        if (System.DateTime.Now.Year > year)
        {
            PlayerPrefs.SetInt("TodayIsComment", 0);
            return;
        }
            
        if (System.DateTime.Now.Month > month)
        {
            PlayerPrefs.SetInt("TodayIsComment", 0);
            return;
        }
        if (System.DateTime.Now.Day > day)
        {
            PlayerPrefs.SetInt("TodayIsComment", 0);
            return;
        }
           
        PlayerPrefs.SetInt("TodayIsComment", 1);
    }
    #endregion
    #region 兑换码
    /// <summary>
    /// A valid code has 12 characters: a 6-letter type head followed by a number from 1 to 999999.
    /// For "BHCRXS000042" the number is 42. If flag 1 is still "n", it grants 500 coins, sets the
    /// flag to "y" and saves all three flags, so any later code of that type fails. Returns true
    /// only when a reward is granted.
    /// </summary>
    public bool RedeemCode(string codeStr)//兑换码
    {
        if (codeStr.Length != 12)
        {
            ShowTips("无效的兑换码");
            return false;
        }
        string inputHead = codeStr.Substring(0, 6);
        string inputFoot = codeStr.Substring(6, 6);
        int foot;
        // TryParse accepts a sign, so "-00001" parses to -1, and the range check below then
        // rejects it.
        if (!int.TryParse(inputFoot, out foot))
        {
            ShowTips("无效的兑换码");
            return false;
        }
        if (inputHead == "AHCRXS")//互推
        {
            if (foot >= 1 && foot <= 999999 && redeemType[0] == "n")
            {
                ShowTips("恭喜获得500镑");
                MrUIManager.Instance.mrMainPanel.CoinAnim(500);
                PlayerCoinEffect();
                redeemType[0] = "y";
                // Saves the flags in index order so that Awake restores the same state.
                PlayerPrefs.SetString("REDEEM", redeemType[0] + redeemType[1] + redeemType[2]);
                return true;
            }
            else
            {
                ShowTips("无效的兑换码");
            }
        }
        else if (inputHead == "BHCRXS")//激励
        {
            if (foot >= 1 && foot <= 999999 && redeemType[1] == "n")
            {
                ShowTips("恭喜获得500镑");
                MrUIManager.Instance.mrMainPanel.CoinAnim(500);
                PlayerCoinEffect();
                redeemType[1] = "y";
                PlayerPrefs.SetString("REDEEM", redeemType[0] + redeemType[1] + redeemType[2]);
                return true;
            }
            else
            {
                ShowTips("无效的兑换码");
            }
        }
        else if (inputHead == "CHCRXS")//插屏
        {
            if (foot >= 1 && foot <= 999999 && redeemType[2] == "n")
            {
                ShowTips("恭喜获得500镑");
                MrUIManager.Instance.mrMainPanel.CoinAnim(500);
                PlayerCoinEffect();
                redeemType[2] = "y";
                PlayerPrefs.SetString("REDEEM", redeemType[0] + redeemType[1] + redeemType[2]);
                return true;
            }
            else
            {
                ShowTips("无效的兑换码");
            }
        }
        else
        {
            ShowTips("无效的兑换码");
            return false;
        }
        // Reached when a known head fails the range check or its type is already used.
        return false;
    }


    public void RedeemOpenBtnClick()//打开兑换界面
    {
        MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
        // The input is cleared on every open, and the 0.5s pop-in mirrors the comment panel.
        redeemInput.text = string.Empty;
        redeemBg.localScale = Vector3.zero;
        redeemPanel.gameObject.SetActive(true);
        redeemBg.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
        });
    }
    public void RedeemBtnClick()//点击兑换
    {
        MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
        // The result is only logged, because the player gets feedback through the tips shown
        // inside RedeemCode.
        Debug.Log(RedeemCode(redeemInput.text));
    }
    public void RedeemPanelCloseClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
        redeemBg.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            redeemPanel.gameObject.SetActive(false);
        });
    }
    #endregion
    /// <summary>
    /// These static wrappers each build a fresh TJGsa.Param with only the id set.
    /// </summary>
    public static void LevelStart(string level_id)
    {
        TJGsa.Param param = new TJGsa.Param();
        param.id = level_id;
        TJGsa.LevelStart(param);
    }
    public static void LevelFinish(string level_id)
    {
        TJGsa.Param param = new TJGsa.Param();
        param.id = level_id;
        TJGsa.LevelFinish(param);
    }
    public static void LevelFail(string level_id)
    {
        TJGsa.Param param = new TJGsa.Param();
        param.id = level_id;
        TJGsa.LevelFail(param);
    }
    public static void Event(string id, string dic = "", string value = "")
    {
        TJGsa.Param param = new TJGsa.Param();
        param.id = id;
        // An empty key sends the event with no dictionary entry. Otherwise exactly one key/value
        // pair is added.
        if (dic != string.Empty)
        {
            param.dic[dic] = value;
        }
        TJGsa.Event(param);
    }
    public void ShowInsert()//展示插屏
    {
        if (!isOpenAd)
        {
            return;
        }
        Debug.Log("打开插屏");
        TJAds.ShowNormal(new TJAds.Param());
    }
    public void ShowIncent(System.Action act = null)//展示激励
    {
        if (!isOpenAd)
        {
            return;
        }
        TJAds.Param param = new TJAds.Param();
        // act runs only from the reward-granted callback. When no ad is available, a toast is
        // shown instead.
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            if (act != null)
            {
                act();
            }
        });
        param.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
        {
            TJApp.ShowToast("暂无广告，请稍后尝试");
        });
        TJAds.ShowReward(param);
    }
    //展示横幅不影响cp代码的执行
    public void ShowBanner()//展示横幅
    {
        if (!isOpenAd)
        {
            return;
        }
        // Stopping any running loop first keeps at most one banner coroutine alive.
        CloseBanner();
        bannerCoroutine = StartCoroutine(IeShowBanner());
    }
    public void CloseBanner()//关闭横幅
    {
        if (bannerCoroutine!=null)
        {
            StopCoroutine(bannerCoroutine);
            bannerCoroutine = null;
        }
    }


    IEnumerator IeShowBanner()
    {        
        // Loops until CloseBanner stops it: a 3s delay, a banner request, then a 60s wait, so
        // requests arrive about every 63 seconds.
        while (true)
        {
            Debug.Log("打开横幅广告");
            yield return new WaitForSeconds(3);
            TJAds.ShowBanner(new TJAds.Param() { place = TJAds.Place.FullScreen_SS_loading });//横幅
            yield return new WaitForSeconds(60);
        }
    }
    
    public void WaitTimeToActiveHuTui()
    {
        // The coroutine handle is not kept, so CloseBanner and the other stop paths do not affect
        // it.
        StartCoroutine(HuTuiWaitTime());
    }
    IEnumerator HuTuiWaitTime()
    {
        yield return new WaitForSeconds(3);
        ActiveHuTui();
    }
    public void ActiveHuTui()//初始化展示互推小原点
    {
        Debug.Log("展示互推广告");
    }
    public void ShowHuTui()//互推
    {
        if (!isOpenAd)
        {
            return;
        }
    }
    public void CloseHuTui()//关闭互推
    {
        if (!isOpenAd)
        {
            return;
        }
        // Hides the cross-promo image only while ads are on.
        hutuiImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// A tip requested while the previous one is still playing is dropped, not queued.
    /// </summary>
    public void ShowTips(string content)
    {
        if (tipsSequence != null)
        {
            if (tipsSequence.IsPlaying())
            {
                return;
            }
        }
        tipsTxt.text = content;
        tipsTxt.gameObject.SetActive(true);
        // The fade leaves alpha at 0, so the colour is reset to opaque white before each replay.
        tipsTxt.color = new Color32(255, 255, 255, 255);
        if (tipsSequence == null)
        {
            tipsSequence = DOTween.Sequence();
            // Turning auto-kill off keeps the sequence alive for Restart. It holds for 1s, fades
            // over 1s, then hides the text.
            tipsSequence.SetAutoKill(false);
            tipsSequence.AppendInterval(1f);
            tipsSequence.Append(tipsTxt.DOFade(0, 1f).OnComplete(() =>
            {
                tipsTxt.gameObject.SetActive(false);
            }));
        }
        tipsSequence.Restart();
    }
    public void PlayerCoinEffect()
    {
        MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_coin);
        coinEffect.Play();
    }
}
