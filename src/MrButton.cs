/*
 * Pressure button that fires once when an object with a Rigidbody2D enters its trigger. Init, run
 * from Start, caches the component on targetObj that matches buttonType. On the first qualifying
 * entry, the button slides to local x 0.09 over 0.1 s with DOTween and acts on the target.
 * Depending on buttonType, it opens an MrBlockHide, explodes an MrBlockTNT, deactivates targetObj,
 * or calls ActiveProp on an MrPropHide.
 */
using DG.Tweening;
using UnityEngine;

public class MrButton : MonoBehaviour
{
    public enum ButtonType
    {
        blockHide,
        triggerTNT,
        closeGlass,
        TNTHide,
        PropHide
    }

    public ButtonType buttonType;
    public GameObject targetObj;

    private MrBlockHide blockHide;
    private MrBlockTNT blockTnt;
    private MrPropHide hideTnt;
    private MrPropHide hideProp;
    /// <summary>
    /// Set on the first qualifying entry and never reset, so the button works only once.
    /// </summary>
    private bool isOpen;

    // Start is called before the first frame update
    private void Start()
    {
        Init();
    }

    private void Init()
    {
        switch (buttonType)
        {
            case ButtonType.blockHide:
                // If the target lacks the needed component, the field stays null and a later press
                // only moves the button.
                if (targetObj.GetComponent<MrBlockHide>())
                {
                    blockHide = targetObj.GetComponent<MrBlockHide>();
                }
                break;
            case ButtonType.triggerTNT:
                if (targetObj.GetComponent<MrBlockTNT>())
                {
                    blockTnt = targetObj.GetComponent<MrBlockTNT>();
                }
                break;
            // closeGlass needs no cached component; it uses targetObj directly when pressed.
            case ButtonType.closeGlass:
                break;
            // TNTHide and PropHide both look up an MrPropHide and both call ActiveProp, each
            // through its own field.
            case ButtonType.TNTHide:
                if (targetObj.GetComponent<MrPropHide>())
                {
                    hideTnt = targetObj.GetComponent<MrPropHide>();
                }
                break;
            case ButtonType.PropHide:
                if (targetObj.GetComponent<MrPropHide>())
                {
                    hideProp = targetObj.GetComponent<MrPropHide>();
                }
                break;
            default:
                break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The check looks at the entering collider's own GameObject, so a collider on a child of
        // the rigidbody's object does not press the button.
        if (collision.gameObject.GetComponent<Rigidbody2D>() && !isOpen)
        {
            isOpen = true;
            // DOLocalMoveX tweens to the absolute local x 0.09, not by an offset of 0.09.
            transform.DOLocalMoveX(0.09f, 0.1f);
            switch (buttonType)
            {
                case ButtonType.blockHide:
                    if (blockHide != null)
                    {
                        blockHide.OpenBlock();
                    } 
                    break;
                case ButtonType.triggerTNT:
                    if (blockTnt != null)
                    {
                        blockTnt.TNTBOMB();
                    }
                    break;
                case ButtonType.closeGlass:
                    if (targetObj != null)
                    {
                        targetObj.SetActive(false);
                    }
                    
                    break;
                case ButtonType.TNTHide:
                    if (hideTnt != null)
                    {
                        hideTnt.ActiveProp();
                    }
                    break;
                case ButtonType.PropHide:
                    if (hideProp != null)
                    {
                        hideProp.ActiveProp();
                    }
                    break;
                default:
                    break;
            }
        }
        
    }
}
