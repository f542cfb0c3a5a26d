using UnityEngine;

public class NotifyFlash : MonoBehaviour
{
    UISprite uiSprite;
    float flashInterval;
    float time;

	// Use this for initialization
	void Start () 
    {
        uiSprite = gameObject.GetComponent<UISprite>();
        time = 0;
        flashInterval = 0.3f;
	}

    // Update is called once per frame
    void Update()
    {
        if (Time.time - time > flashInterval)
        {
            time = Time.time;
            uiSprite.enabled = !uiSprite.enabled;
        }
    }
}
