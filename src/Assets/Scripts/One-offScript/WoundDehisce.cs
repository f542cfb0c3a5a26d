/*
 * Each frame, slides UV x values of every three-vertex group of the mesh toward a target over a
 * quarter second. Once every group has arrived and no finger touches the screen, the component
 * removes itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class WoundDehisce : MonoBehaviour
{
    MeshFilter meshFilter;

    Vector2 startUv;
    Vector2 targetUv;

    bool isChangeOver;

    //uv开始和结束的时间记录
    List<float> startTimeList;

    void Start()
    {
        meshFilter = transform.GetComponent<MeshFilter>();
        startUv = new Vector2(-0.8f, 1.8f);

        targetUv = new Vector2(0.15f, 0.85f);

        startTimeList = new List<float>();

        // One start time per three vertices; index i/3 in WoundDehisceFunc reads it back.
        for (int i = 0; i < meshFilter.mesh.vertices.Length; i += 3)
            startTimeList.Add(Time.time);
    }

    void Update()
    {
        WoundDehisceFunc();
        if (isChangeOver&&Input.touchCount==0) 
        {
            Destroy(this);
        }
    }

    void WoundDehisceFunc()
    {
        //开始修改UV坐标
        Vector2[] uv = meshFilter.mesh.uv;

        isChangeOver = true;

        // Groups added to the mesh later get the current time, so they animate from the start.
        if (uv.Length > startTimeList.Count * 3)
        {
            int addCount = uv.Length / 3 - startTimeList.Count;
            for (int i = 0; i < addCount; i++)
                startTimeList.Add(Time.time);
        }

        // Meshes with fewer than 9 UVs never count as finished.
        if (uv.Length < 9)
            isChangeOver = false;

        for (int i = 0; i < uv.Length; i += 3)
        {
            int index = i / 3;

            float startTime = startTimeList[index];
            // Lerp clamps, so 0.125 s gives 0.5: x = -0.325, y = 1.325; after 0.25 s x reaches
            // 0.15.
            float ceof = (Time.time - startTime) * 4;

            float x, y;
            x = Mathf.Lerp(startUv.x, targetUv.x, ceof);
            y = Mathf.Lerp(startUv.y, targetUv.y, ceof);

            // At 0.15 the check fails, so a finished group is left alone and no longer blocks
            // completion.
            if (uv[i + 1].x < 0.1499f)
            {
                isChangeOver = false;
                Vector2 v=uv[i+1];
                v.x  = x;
                uv[i + 1] = v;

                v = uv[i + 2];
                v.x=y;
                uv[i + 2] = v;
            }
        }

        meshFilter.mesh.uv = uv;
    }
}
