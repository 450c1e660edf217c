using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MrMainPanel : MonoBehaviour
{
    public Text coinText;

    /// <summary>
    /// Adds the coins to the gold, then counts the label up from the old total to the new one.
    /// </summary>
    public void CoinAnim(int coins)
    {
        int startValue = GameConstant.getGold();
        GameConstant.addGold(coins);
        DOTween.To(() => startValue, x => coinText.text = x.ToString(), GameConstant.getGold(), 1f);
    }
}
