/*
 * Builds an underline as label text: one first line indented with spaces, plus one full line for
 * each further 20 pixels of the target widget's height. For example, a height of 45 gives
 * Ceil(2.25) = 3 lines, which is the first line plus two full ones.
 */
using UnityEngine;

public class UnderlineAdapt : MonoBehaviour {
    //底部文字
    public GameObject textToAdapt;
    UILabel uiLable;
    string firstLine;
    string fullLine;
    int lineNum;

	// Use this for initialization
	void Start () {
        uiLable = gameObject.GetComponent<UILabel>();
        firstLine = "                 ___________________________________";
        fullLine = "___________________________________________________";
        lineNum = (int)Mathf.Ceil(textToAdapt.GetComponent<UIWidget>().height * 1.0f / 20);
        uiLable.text = firstLine;
        for (int i = 1; i < lineNum; i++)
        {
            uiLable.text += fullLine;
        }
	}
}
