// Stand-in for NGUI's UIToggle: an on/off value. A click flips it; each change of value runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value) return;
            mIsActive = value;
            EventDelegate.Execute(onChange);
        }
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }
}
