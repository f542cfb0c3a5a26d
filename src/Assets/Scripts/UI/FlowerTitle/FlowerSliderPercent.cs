/*
 * Shows the referenced slider's value as a bold whole-number percentage in this object's label,
 * fetching both components again on every UpdateValue call.
 */
using UnityEngine;

public class SliderPercent : MonoBehaviour {

    public GameObject slider;
    UISlider uiSlider;
    UILabel uiLabel;
	// Use this for initialization
	void Start () {
        uiSlider = slider.GetComponent<UISlider>();
        uiLabel = gameObject.GetComponent<UILabel>();
	}

    public void UpdateValue() 
    {
        uiSlider = slider.GetComponent<UISlider>();
        uiLabel = gameObject.GetComponent<UILabel>();
        // A value of 0.456 becomes 46 and displays as 46%.
        int percent = (int)Mathf.Round(uiSlider.value * 100);
        uiLabel.text = "[b]" + percent.ToString() + '%';
    }
}
