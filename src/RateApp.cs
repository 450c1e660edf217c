using UnityEngine;

public class RateApp : MonoBehaviour
{
    /// <summary>
    /// Opens the game's store page.
    /// </summary>
    public static void RateGame()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
