/*
 * Runs the lose dialog. Awake hides the buttons, slides two panels up on unscaled time and, once
 * the second slide ends, may show one-time bullet tips and a help prompt. OnEnable then fills the
 * gold label and reveals the buttons. The player can pay 500 gold or watch a rewarded ad to move
 * to the next level; both paths reset the stored game-over count and give the selected level at
 * least one star. The shop gets RefreshUI as a callback, and the close handlers either load the
 * Main scene or only slide the panel away.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialogLoseUIPanel : MonoBehaviour
{

	public GameObject buttons;

	public Transform lose;

	public Text coinText;

	public Transform coin_skip_btn;

	public Transform ads_skip_btn;

	public Transform addCoinsBtn;

	public RectTransform noShootRecttrans;

	public RectTransform loseRecttrans;

	public GameObject panel;

	private bool coinSkipClick;

	private bool adsSkipClick;

	private void Awake()
	{
		// On first activation Awake runs before OnEnable, so the buttons stay hidden until
		// OnEnable has set the gold label.
		buttons.SetActive(false);
		lose.localScale = Vector3.zero;
		ads_skip_btn.gameObject.SetActive(Ads.ins.HasAds);
		addCoinsBtn.gameObject.SetActive(Ads.ins.HasAds);
		if (!panel.activeSelf)
		{
			panel.SetActive(true);
		}
		noShootRecttrans.anchoredPosition = new Vector2(0f, -430f);
		noShootRecttrans.gameObject.SetActive(true);
		// Tweens here use isIndependentUpdate, so they play on unscaled time and keep running even
		// if Time.timeScale is zero.
		noShootRecttrans.DOAnchorPosY(266.5f, 0.2f).SetUpdate(isIndependentUpdate: true);
		loseRecttrans.anchoredPosition = new Vector2(0f, -700f);
		loseRecttrans.gameObject.SetActive(true);
		loseRecttrans.localScale = Vector3.one;
		// The 0.2 s delay lets the first slide finish, so the whole entrance takes 0.6 s.
		loseRecttrans.DOAnchorPosY(970f, 0.4f).SetUpdate(isIndependentUpdate: true).SetDelay(0.2f)
			.OnComplete(delegate
			{
				// The PlayerPrefs flag is set right after showing, so the tips appear only on the
				// first lose dialog for the saved prefs.
				if (PlayerPrefs.GetInt("ShowBuyBulletTips", 0) == 0)
				{
					GameController.ins.buyBulletTips.gameObject.SetActive(true);
					PlayerPrefs.SetInt("ShowBuyBulletTips", 1);
				}
				// The help prompt needs ads available and a stored GameOverTimes of at least 3;
				// both skip paths below set that count back to 0.
				if (Ads.ins.HasAds && PlayerPrefs.GetInt("GameOverTimes", 0) >= 3)
				{
					GameController.ins.failHelp.gameObject.SetActive(true);
				}
			});
	}

	private void OnEnable()
	{
		// When ads are available and GameTotleTimes is still 0, ShowNormal is called before the
		// label is filled.
		if (Ads.ins.HasAds && PlayerPrefs.GetInt("GameTotleTimes", 0) == 0)
		{
			GameController.ins.ShowNormal();
		}
		RefreshUI();
		buttons.SetActive(true);
	}

	public void RefreshUI(int addCoins = 0)
	{
		// A nonzero addCoins animates the label from the balance before the purchase. Example:
		// gold 1200 and addCoins 300 counts 900 up to 1200 over 1 s.
		if (addCoins != 0)
		{
			int gold = GameConstant.getGold();
			int startValue = gold - addCoins;
			DOTween.To(() => startValue, delegate(int x)
			{
				coinText.text = x.ToString();
			}, gold, 1f).SetUpdate(isIndependentUpdate: true).OnComplete(delegate
			{
				// The final value is read again, so the label matches gold even if it changed
				// during the count.
				coinText.text = GameConstant.getGold().ToString();
			});
		}
		else
		{
			coinText.text = GameConstant.getGold().ToString();
		}
	}

	public void OnCloseLoseUI()
	{
		panel.SetActive(false);
		MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
		// The time scale is put back to 1 before the scene load.
		Time.timeScale = 1f;
		base.gameObject.SetActive(false);
		LoadingUIForm.ins.PlayLoadingSceneByName("Main");
	}

	public void OnSkipClick()
	{
		MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
		// Example: 650 gold leaves 150 and moves to the next level; 499 only shakes the button and
		// shows a toast.
		if (GameConstant.getGold() >= 500)
		{
			GameController.ins.Statistics("gold_skip", "\u4f7f\u7528\u91d1\u5e01\u8df3\u8fc7");
			GameConstant.addGold(-500);
			PlayerPrefs.SetInt("GameOverTimes", 0);
			// The star status is only raised from zero or below to 1, so an earned rating is kept.
			if (GameConstant.getLevelStarsNumberStatus(LevelSelectController.selectedLevel) <= 0)
			{
				GameConstant.setLevelStarsNumberStatus(LevelSelectController.selectedLevel, 1);
			}
			base.gameObject.SetActive(false);
			GameController.ins.nextLevel();
		}
		else
		{
			// coinSkipClick is true while the punch plays, so repeated taps during it start no
			// further punches.
			if (!coinSkipClick)
			{
				coin_skip_btn.DOPunchScale(new Vector3(0.2f, 0.2f, 0f), 0.2f, 4, 0.5f).SetUpdate(isIndependentUpdate: true).OnStart(delegate
				{
					coinSkipClick = true;
				})
					.OnComplete(delegate
					{
						coinSkipClick = false;
					});
			}
			TJApp.ShowToast("\u91d1\u5e01\u4e0d\u8db3");
		}
	}

	public void OnFreeButtonClick()
	{
		MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
		GameController.ins.Statistics("ad_skip", "\u89c2\u770b\u5e7f\u544a\u8df3\u8fc7");
		TJAds.Param param = new TJAds.Param();
		// The 发放奖励 callback does the same as the gold skip, without the cost.
		param.cbi.Add(TJ.DevKit.EventType.发放奖励, delegate
		{
			if (GameConstant.getLevelStarsNumberStatus(LevelSelectController.selectedLevel) <= 0)
			{
				GameConstant.setLevelStarsNumberStatus(LevelSelectController.selectedLevel, 1);
			}
			PlayerPrefs.SetInt("GameOverTimes", 0);
			base.gameObject.SetActive(false);
			GameController.ins.nextLevel();
			PlayerPrefs.GetInt("GameTotleTimes", 0);
		});
		param.cbi.Add(TJ.DevKit.EventType.没有广告, delegate
		{
			if (!adsSkipClick)
			{
				ads_skip_btn.DOPunchScale(new Vector3(0.2f, 0.2f, 0f), 0.2f, 4, 0.5f).SetUpdate(isIndependentUpdate: true).OnStart(delegate
				{
					adsSkipClick = true;
				})
					.OnComplete(delegate
					{
						adsSkipClick = false;
					});
			}
			TJApp.ShowToast("\u6682\u65e0\u5e7f\u544a");
		});
		TJAds.ShowReward(param);
	}

	public void OnBuyButtonClick()
	{
		MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
		// RefreshUI is handed to the shop as its callback.
		GameController.ins.shopPanel.Show(RefreshUI);
	}

	public void OnClosePanelBtnClick()
	{
		MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_button);
		// Only the lose panel slides down and the shared panel hides. The scene, the time scale
		// and this object's active state stay as they are.
		loseRecttrans.DOAnchorPosY(-430f, 0.2f).SetUpdate(isIndependentUpdate: true).OnComplete(delegate
		{
			panel.SetActive(false);
		});
	}
}
