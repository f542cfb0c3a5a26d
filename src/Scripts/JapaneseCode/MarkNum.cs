using UnityEngine;

public class MarkNum : MonoBehaviour
{
    public float num;
    public bool isHammer;
    public float ceof;

    public void SetCeof()
    {
    }
}
