using UnityEngine;

/// <summary>
/// Starts the level in the scene: takes the selected level's number, then starts the game, the
/// analytics level event and the music.
/// </summary>
public class MrGameController : MonoBehaviour
{
    public static MrGameController Instance;
    public static bool isStart;//关卡是否开始
    public static int currentLevelId;

    public bool ISTEST;
    public GameObject currentLevelObj;//当前关卡根节点,子弹放在它下面
    public MrLevel currentMrLevel;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        currentLevelId = LevelSelectController.selectedLevel;
        isStart = true;
        MrAdManager.LevelStart("Level" + currentLevelId);
        MrAudioManager.Instance.PlayBGM();
    }
}
