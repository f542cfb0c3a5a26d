using UnityEngine;

public class TweezersCutton : MonoBehaviour
{
    public static GameObject medicineContainer;
    public static GameObject tarArea;
}
