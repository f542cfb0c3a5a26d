using UnityEngine;

public class SetTransVal : MonoBehaviour
{
}
