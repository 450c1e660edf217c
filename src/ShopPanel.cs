using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour
{
    public Image bgImg;
    public RectTransform recttrans;
    public Button videoBtn;
    public Button closeBtn;
    private System.Action<int> addCoinUI;

    void Awake()
    {
        videoBtn.onClick.AddListener(OnAdsBtnClick);
        closeBtn.onClick.AddListener(OnCloseClick);
    }

    public void OnAdsBtnClick()
    {
        TJAds.Param goPlayVideo = new TJAds.Param();
        if (TJAds.RewardReady())
        {
            GameController.ins.Statistics("new_gold_ad", "观看广告获得金币");
            // The coins are given only when the ad grants its reward.
            goPlayVideo.cbi.Add(TJ.DevKit.EventType.发放奖励, delegate
            {
                // Integer Range excludes the maximum, so 50 to 100 coins.
                int coins = Random.Range(50, 101);
                GameConstant.addGold(coins);
                if (addCoinUI != null)
                {
                    addCoinUI(coins);
                }
            });
            TJAds.ShowReward(goPlayVideo);
        }
        else
        {
            TJApp.ShowToast("暂无广告");
        }
        // The panel closes whether or not an ad was ready.
        Hide();
    }

    public void OnCloseClick()
    {
        Hide();
    }

    private void Hide()
    {
        bgImg.DOFade(0f, 0.3f).SetUpdate(true);

        // Unscaled time lets the fade and slide finish while the game is paused. The panel is
        // deactivated only once it is off screen at -2700, the same start point Show uses.
        recttrans.DOAnchorPosY(-2700, .3f).SetUpdate(true).OnComplete(() =>
        {
            this.gameObject.SetActive(false);
        });
    }

    public void Show(System.Action<int> action = null)
    {
        // Dropping the old callback stops coins from being reported to an earlier caller.
        if (addCoinUI != null)
        {
            addCoinUI = null;
        }
        addCoinUI = action;
        this.gameObject.SetActive(true);
        // Alpha and position are reset first, so each Show animates from the same hidden state.
        bgImg.color = new Color(0, 0, 0, 0);
        bgImg.DOFade(0.4f, .3f).SetUpdate(true);

        recttrans.anchoredPosition = new Vector2(0, -2700);

        recttrans.DOAnchorPosY(0, .3f).SetUpdate(true);
    }
}
