using UnityEngine;

public class LevelSelectController : MonoBehaviour
{
    public static int selectedLevel = 1;//当前选择的关卡
}
