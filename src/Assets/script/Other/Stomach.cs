/*
 * Keeps the most recently awakened Stomach in a static Instance field.
 */
using UnityEngine;

public class Stomach : MonoBehaviour
{
    public static Stomach Instance;

    void Awake()
    {
        Instance = this;
    }
}
