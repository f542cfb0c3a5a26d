using UnityEngine;

public class TestQua : MonoBehaviour {
    Quaternion q1;
    Quaternion q2;
	// Use this for initialization
	void Start () {
        q1 = Quaternion.Euler(90, 0, 0);
        q2 = Quaternion.Euler(90, 0, 0);
        
        // Two 90° X rotations compose to 180°; Unity may log an equivalent Euler triple.
        Debug.Log("Test:" + (q1 * q2).eulerAngles.ToString());
	}
	
	// Update is called once per frame
	void Update () {
	}
}
