using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes; one instance is kept across scene loads.
/// </summary>
public class LoadingUIForm : MonoBehaviour
{
    public static LoadingUIForm ins;

    private void Awake()
    {
        if (ins != null && ins != this)
        {
            Destroy(gameObject);
            return;
        }
        ins = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayLoadingSceneByName(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
