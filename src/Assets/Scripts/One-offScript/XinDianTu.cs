/*
 * Switches the material's _SelectTex between three values according to the player's current
 * health.
 */
using UnityEngine;

public class XinDianTu : MonoBehaviour {
    MeshRenderer meshRenderer;

    int curState = -1;//1为最低，2为半，3为满
    void Start () {
        meshRenderer = gameObject.GetComponent<MeshRenderer>();

        if (meshRenderer == null)
        {
            this.enabled = false;
        }

        curState = -1;
	}

    void Update () {
        // Frames whose count is a multiple of 20 are skipped.
        if (Time.frameCount % 20 == 0) {
            return;
        }
        
        if (UIPlaying.Instance.CurHalth < 2)//最低
        {
            // curState caches the band, so SetFloat runs only when the band changes: below 2 gives
            // 2, below 2000 gives 1, otherwise 0.
            if (curState != 1)
            {
                curState = 1;
                meshRenderer.material.SetFloat("_SelectTex", 2);
            }
        }
        else if (UIPlaying.Instance.CurHalth < 2000)//半
        {
            if (curState != 2)
            {
                curState = 2;
                meshRenderer.material.SetFloat("_SelectTex", 1);
            }
        }
        else//满
        {
            if (curState != 3)
            {
                curState = 3;
                meshRenderer.material.SetFloat("_SelectTex", 0);
            }
        }
	}
}
