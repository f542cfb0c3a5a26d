using UnityEngine;

public class GodRayCtl : MonoBehaviour
{
    public void GodRayStop()
    {
    }
}
