/*
 * Aims the gun while the left mouse button is held and fires a bullet on release. While the button
 * is held, the game is started and the pointer is outside UI, the hand turns to point from the
 * rest point toward the pointer, and an aim line and a front sight are shown. Releasing spawns an
 * MrBullet under the current level object if the game panel allows the shot. In test mode, Start
 * marks the game as started and shots skip the panel check.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class MrGun : MonoBehaviour
{
    public Transform handTrans;
    public Transform gunPointTrans;
    public Transform gunPointInitTrans;
    public LineRenderer line;
    public SpriteRenderer frontSight;

    public MrBullet bullet;

    public Vector2 bulletSpeed;

    private Vector3 aimVector;
    private Vector3 handRot;
    private float tempAngle;
    private Vector3 tempNormal;
    private Vector3 pointerPos;
    private Vector3 gunPointPos;
    private Vector3 lastMousePos;
    private bool isBtnDown;

    // Start is called before the first frame update
    private void Start()
    {
        if (MrGameController.Instance.ISTEST)
        {
            MrGameController.isStart = true;
        }
        // The sight draws above the aim line because its sorting order, 10, is higher than the
        // line's 9.
        frontSight.sortingOrder = 10;
        line.sortingOrder = 9;
        line.transform.localPosition = new Vector3(line.transform.localPosition.x, line.transform.localPosition.y, -35);
    }

    private void Update()
    {
        if (Input.GetMouseButton(0) && MrGameController.isStart)
        {
            if (IsPointInUI())
            {
                return;
            }

            isBtnDown = true;
            // The pointer is converted to world space and z is set to 0, so the aim vector lies in
            // the 2D plane.
            pointerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pointerPos.z = 0;
            // Aim is measured from gunPointInitTrans rather than from the muzzle gunPointTrans.
            gunPointPos.x = gunPointInitTrans.position.x;
            gunPointPos.y = gunPointInitTrans.position.y;
            gunPointPos.z = 0;

            aimVector = pointerPos - gunPointPos;
            // Angle gives only 0 to 180 degrees from straight down, so the sign of the cross
            // product's z picks the side; for example, aim (1,-1,0) gives z = 1 and a rotation of
            // +45.
            tempNormal = Vector3.Cross(Vector3.down, aimVector);
            tempAngle = Vector3.Angle(Vector3.down, aimVector);
            if (tempNormal.z > 0)
            {
                handRot.z = tempAngle;
            }
            else
            {
                handRot.z = -tempAngle;
            }
            
            handRot.x = handTrans.eulerAngles.x;
            handRot.y = handTrans.eulerAngles.y;
            // Pointer positions within 0.2 units of the origin leave the hand's rotation
            // unchanged.
            if (aimVector.magnitude > 0.2f)
            {
                handTrans.eulerAngles = handRot;
            }

            Debug.DrawRay(gunPointTrans.position, aimVector,Color.red);

            line.enabled = true;
            line.startWidth = line.endWidth = 0.025f;
            line.SetPosition(0, gunPointTrans.position);
            // localScale.x / |localScale.x| is +1 or -1, so a mirrored gun aims along -right; the
            // line reaches 20 units from the muzzle.
            line.SetPosition(1, gunPointTrans.position + gunPointTrans.right * (transform.localScale.x / Mathf.Abs(transform.localScale.x)) * 20);
            frontSight.enabled = true;
            frontSight.transform.position = pointerPos - Vector3.forward * 6;
        }
        else
        {
            line.enabled = false;
            frontSight.enabled = false;
        }

        // Fires only on the release frame and only after a hold that passed the UI check; if the
        // panel refuses the shot, isBtnDown stays true.
        if (Input.GetMouseButtonUp(0) && isBtnDown)
        {
            if (MrUIManager.Instance.mrGamePanel.IsCanShoot() || MrGameController.Instance.ISTEST)
            {
                MrAudioManager.Instance.PlayNorAudioByName(MrAudioManager.clip_gun);

                isBtnDown = false;
                var mrBullet = Instantiate(bullet, gunPointTrans.position, Quaternion.identity);
                mrBullet.transform.parent = MrGameController.Instance.currentLevelObj.transform;
                // Velocity is the muzzle's facing times the mirror sign, at 20 units per second.
                mrBullet.speed =
                    (gunPointTrans.right * (transform.localScale.x / Mathf.Abs(transform.localScale.x)) * 20);
                MrUIManager.Instance.mrGamePanel.UseBullet(mrBullet);
            }
        }
    }

    public void Restart()
    {

    }

    public bool IsPointInUI()
    {
        // On Android and iOS the check uses the first touch's fingerId, which needs at least one
        // active touch.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
