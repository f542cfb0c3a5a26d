using UnityEngine;

public class ExpertBase
{
    protected bool isDone;

    public bool IsDone
    {
        get { return isDone; }
    }

    public ExpertBase(Expert exp)
    {
        isDone = CheckIfDone();
    }

    public void Start()
    {
        _Start();
    }

    public void Update()
    {
        _Update();
        isDone = CheckIfDone();
    }

    public virtual void OptFinish()
    {
    }

    public virtual void SetCameraPos()
    {
    }

    protected virtual void _Start()
    {
    }

    protected virtual void _Update()
    {
    }

    protected virtual bool CheckIfDone()
    {
        return false;
    }

    protected Vector3 GetWoundPos()
    {
        return Vector3.zero;
    }

    protected void SetCamPosOut()
    {
    }

    protected void StopAllBlood()
    {
    }
}
