using UnityEngine;

public class MrUIManager : MonoBehaviour
{
    public static MrUIManager Instance;
    public MrMainPanel mrMainPanel;
    public MrGamePanel mrGamePanel;

    private void Awake()
    {
        Instance = this;
    }
}
