/*
 * Fills a loading slider evenly over five seconds, about 0.2 per second, and once it passes 0.8
 * with no level load in progress it starts loading the MainUI scene asynchronously; it stops
 * updating once the bar exceeds 0.99.
 */
using UnityEngine;

public class FirstFakeLoading : MonoBehaviour {

    float m_FakeLoadingTime;
    float m_StartTime;

    public UISlider slider;

    float curTime;
    bool doOnece = false;
    void Start()
    {
        slider.value = 0;
        m_FakeLoadingTime = 5f;
        curTime = 0;
    }

    // Update is called once per frame
    void Update()
    {

        if (slider.value > 0.99f)
        {
            return;
        }
        if (!Application.isLoadingLevel && slider.value > 0.8f)
        {
            Application.LoadLevelAsync("MainUI");
        }
        curTime += Time.deltaTime;
        slider.value = curTime / m_FakeLoadingTime;
    }
}
