/*
 * Runs the level-clear dialog. InitDialogWinLose stores the star count and coin reward, fills the
 * labels and plays a star animation for each earned star while hiding the others. It then slides
 * the components in after a delay that grows with the stars. It also counts games per calendar day
 * for a one-time rating prompt and logs clear statistics. Two rewarded-ad offers can then lift the
 * result to three stars, paying 10 gold per missing star, or add three times the coin reward.
 * OnClose puts the components back, resets the time scale and loads the Main scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialogWinLose : MonoBehaviour
{

	public Image titleImage;

	public Transform[] starts;

	public Sprite[] dicsctiptTitle;

	public Transform win;

	public Transform componments;

	public Transform watchAdsGet_3_stars;

	private int level;

	public Text getCoinsValue;

	public Text currencyCoin;

	public GameObject adsIcon;

	public GameObject getCoinsGo;

	public GameObject addCoinsBtn;

	private int currentStar;

	private int get_coins_number;

	private void Awake()
	{
		win.localScale = Vector3.one;
	}

	private void OnEnable()
	{
		if (Ads.ins.HasAds && PlayerPrefs.GetInt("GameTotleTimes", 0) == 0)
		{
			GameController.ins.ShowNormal();
		}
	}

	private void Start()
	{
		// The coin offer and its button are shown only when ads are available.
		addCoinsBtn.SetActive(Ads.ins.HasAds);
		getCoinsGo.SetActive(Ads.ins.HasAds);
	}

	public void InitDialogWinLose(int starCount, int currentLevel, int coins)
	{
		get_coins_number = coins;
		getCoinsValue.text = "+" + coins;
		// A zero reward hides the offer, since three times zero adds nothing.
		getCoinsGo.SetActive(coins != 0);
		adsIcon.SetActive(Ads.ins.HasAds);
		currencyCoin.text = GameConstant.getGold().ToString();
		currentStar = starCount;
		watchAdsGet_3_stars.gameObject.SetActive(value: false);
		if (starCount != 3)
		{
			// The three-star offer appears only below three stars and only when ads are available.
			watchAdsGet_3_stars.gameObject.SetActive(Ads.ins.HasAds);
		}
		// The whole daily count is skipped once RateWeGame is 1.
		if (PlayerPrefs.GetInt("RateWeGame", 0) != 1)
		{
			// Games are counted by the date; the rating prompt shows once on the fifth game of a day.
			int todayGameTimes = PlayerPrefs.GetInt("TodayGameTimes" + DateTime.Now.ToString("yyyyMMdd"), 0);
			todayGameTimes++;
			PlayerPrefs.SetInt("TodayGameTimes" + DateTime.Now.ToString("yyyyMMdd"), todayGameTimes);
			// The MinValue.ToString() default cannot equal an eight-digit yyyyMMdd string, so the
			// first check passes until a prompt date is stored. The count key changes each day, so
			// the count starts again from zero.
			if (PlayerPrefs.GetString("PopRateWeGameTime", DateTime.MinValue.ToString()) != DateTime.Now.ToString("yyyyMMdd") && PlayerPrefs.GetInt("TodayGameTimes" + DateTime.Now.ToString("yyyyMMdd"), 0) == 5)
			{
				GameController.ins.guidePanel.SetActive(value: true);
				PlayerPrefs.SetString("PopRateWeGameTime", DateTime.Now.ToString("yyyyMMdd"));
			}
		}
		GameController.ins.Statistics("game_clear", "\u6e38\u620f\u901a\u5173");
		if (starCount == 3)
		{
			GameController.ins.Statistics("threestar_clear", "\u4e09\u661f\u901a\u5173");
		}
		level = currentLevel;
		SetTitle(starCount);
		// Example: with starCount 2 and three slots, slots 0 and 1 get TurnSmall.Init with their
		// index and slot 2 has its Image disabled.
		for (int i = 0; i < starts.Length; i++)
		{
			if (i < starCount)
			{
				starts[i].gameObject.GetComponent<TurnSmall>().Init(i);
			}
			else
			{
				starts[i].gameObject.GetComponent<Image>().enabled = false;
			}
		}
		// The delay is 0.5 s per star, so three stars wait 1.5 s and one star waits 0.5 s.
		componments.DOLocalMoveY(0f, 0.2f).SetDelay(0.5f * starCount).SetUpdate(isIndependentUpdate: true)
			.SetEase(Ease.Linear);
	}

	private void SetTitle(int starNumber)
	{
		// starNumber must be 1 to 3; zero would index -1 and throw.
		titleImage.sprite = dicsctiptTitle[starNumber - 1];
	}

	public void OnWatchAdsGet_3_Stars()
	{
		TJAds.Param param = new TJAds.Param();
		param.cbi.Add(TJ.DevKit.EventType.发放奖励, delegate
		{
			// Three stars are saved whatever the level held before.
			GameConstant.setLevelStarsNumberStatus(level, 3);
			SetTitle(3);
			// Starts at currentStar - 1, replaying the last earned star along with the missing
			// ones.
			for (int j = currentStar - 1; j < starts.Length; j++)
			{
				starts[j].gameObject.GetComponent<TurnSmall>().Init(j);
			}
			// The bonus is 10 gold per missing star. Example: one star adds 20 to both the shown
			// reward and the balance.
			get_coins_number += (3 - currentStar) * 10;
			GameConstant.addGold((3 - currentStar) * 10);
			getCoinsValue.text = "+" + get_coins_number;
			currencyCoin.text = GameConstant.getGold().ToString();
			GameController.ins.Statistics("ad_threestar", "\u89c2\u770b\u5e7f\u544a\u83b7\u5f97\u4e09\u661f");
			// The offer is taken once per open dialog.
			watchAdsGet_3_stars.gameObject.SetActive(value: false);
			PlayerPrefs.GetInt("GameTotleTimes", 0);
		});
		param.cbi.Add(TJ.DevKit.EventType.没有广告, delegate
		{
			TJApp.ShowToast("\u6682\u65e0\u5e7f\u544a");
		});
		TJAds.ShowReward(param);
	}

	public void OnClose()
	{
		// The components return to a y of -1500, so they sit there until the next
		// InitDialogWinLose slides them in.
		componments.position = new Vector3(0f, -1500f, 0f);
		MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
		Time.timeScale = 1f;
		base.gameObject.SetActive(value: false);
		LoadingUIForm.ins.PlayLoadingSceneByName("Main");
	}

	public void OnWatchAdsGetCoins()
	{
		// Without ads the tap does nothing.
		if (Ads.ins.HasAds)
		{
			Ads.ins.ShowReward(delegate
			{
				PlayerPrefs.GetInt("GameTotleTimes", 0);
				int startValue = GameConstant.getGold();
				// Three times the reward is added. Example: balance 100 and reward 30 give 190,
				// and the label counts from 100 up to 190.
				GameConstant.addGold(get_coins_number * 3);
				int gold = GameConstant.getGold();
				DOTween.To(delegate
				{
					return startValue;
				}, delegate(int x)
				{
					currencyCoin.text = x.ToString();
				}, gold, 1f).SetUpdate(isIndependentUpdate: true).OnComplete(delegate
				{
					currencyCoin.text = GameConstant.getGold().ToString();
				});
				// The offer is hidden after use, so it can be taken only once per dialog.
				getCoinsGo.SetActive(value: false);
				GameController.ins.Statistics("ad_goldget", "\u770b\u5e7f\u544a\u83b7\u5f97\u4e09\u500d\u91d1\u5e01");
			});
		}
	}
}
