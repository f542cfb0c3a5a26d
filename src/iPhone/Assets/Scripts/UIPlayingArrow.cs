using UnityEngine;

public class UIPlayingArrow : MonoBehaviour
{
    public void HideToolAuto()
    {
    }
}
