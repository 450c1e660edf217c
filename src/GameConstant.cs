using UnityEngine;

/// <summary>
/// The player's gold and each level's stars, kept in PlayerPrefs.
/// </summary>
public class GameConstant
{
    public static int getGold()
    {
        return PlayerPrefs.GetInt("Gold", 0);
    }

    public static void addGold(int gold)
    {
        PlayerPrefs.SetInt("Gold", getGold() + gold);
    }

    public static int getLevelStarsNumberStatus(int level)
    {
        return PlayerPrefs.GetInt("LevelStars" + level, 0);
    }

    public static void setLevelStarsNumberStatus(int level, int stars)
    {
        PlayerPrefs.SetInt("LevelStars" + level, stars);
    }
}
