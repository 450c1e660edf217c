using UnityEngine;

/// <summary>
/// The game scene's shared UI and services for the dialogs: tips, rating guide, shop, ads,
/// statistics and the next level.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController ins;

    public GameObject buyBulletTips;//购买子弹提示
    public GameObject failHelp;//失败帮助
    public GameObject guidePanel;//好评引导
    public ShopPanel shopPanel;

    private void Awake()
    {
        ins = this;
    }

    public void ShowNormal()
    {
        Ads.ins.ShowNormal();
    }

    public void Statistics(string id, string name)
    {
        MrAdManager.Event(id, "name", name);
    }

    public void nextLevel()
    {
        LevelSelectController.selectedLevel++;
        LoadingUIForm.ins.PlayLoadingSceneByName("Game");
    }
}
