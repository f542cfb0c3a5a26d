// Stand-in for NGUI's UITweener: the base of the tweens. While enabled it moves its factor from 0 to 1 (or back)
// over `duration` seconds of real time and samples its subclass; Once stops at the end (disabling itself and
// calling onFinished), Loop starts over, PingPong turns around.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mDuration;
    float mAmountPerDelta = 1000f;
    float mFactor;
    bool mFinishing;

    float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * (mAmountPerDelta < 0f ? -1f : 1f);
            }
            return mAmountPerDelta;
        }
    }


    protected virtual void Start()
    {
        Update();
    }

    void Update()
    {
        // As NGUI's tweens do by default, it runs on real time, so that it goes on while the game is paused.
        mFactor += amountPerDelta * Time.unscaledDeltaTime;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - (float)System.Math.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= (float)System.Math.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor);
            if (duration == 0f || (mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f))
                enabled = false;
            if (!mFinishing)
            {
                mFinishing = true;
                EventDelegate.Execute(onFinished);
                mFinishing = false;
            }
        }
        else OnUpdate(mFactor);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
        Update();
    }

    public void ResetToBeginning()
    {
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);
}
