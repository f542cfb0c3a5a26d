using UnityEngine;

public class OperationCamMov : MonoBehaviour
{
    public enum ScenceName
    {
        Normal,
        CTRoom,
        BattlefiledHospital,
        AndroidScenceWithBed,
        GameScene1,
        Hot
    }

    public delegate void ScaleChangeDelegate(float ceof);

    public static OperationCamMov Instance;

    public ScenceName curScence;
    public bool isIn;
    public bool isMoving;
    public GameObject maskGo;
    public float moveInZAngle;

    public ScaleChangeDelegate OnScaleChange;
    public System.Action OnMovInFinishListener;
    public System.Action OnMovOutFinishListener;

    void Awake()
    {
        Instance = this;
    }

    public void CanMoveIn(Vector3 startPos, Vector3 tarPos, Vector3 midPos)
    {
    }

    public void CanMoveOut()
    {
    }

    public void LockFinger()
    {
    }

    public void UnlockFinger()
    {
    }

    public void LockTwoFinger()
    {
    }

    public void UnlockTwoFinger()
    {
    }

    public void SetMaskAvalaible()
    {
        maskGo.active = true;
    }

    public void SetMovBackState(bool b)
    {
    }

    public void SetStartMovInAngle(Vector3 angle)
    {
    }

    public void SetTarMovOutPos(Vector3 pos, bool b)
    {
    }
}
