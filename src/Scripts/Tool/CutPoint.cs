using UnityEngine;

public class CutPoint : MonoBehaviour
{
    public float CutTime;
    public OrganBase organBaseScript;
}
