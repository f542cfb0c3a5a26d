/*
 * Snaps a horizontally scrolled UIPanel to page positions after a one-finger swipe, and does
 * nothing until something else sets canSetPos. When a touch begins, it records the starting page
 * and stops any easing. When the touch ends, CalculateTarPos may step levelSelect.CurIndex and
 * pick a target. ReplaceCellInfoOnTouchEnd then overrides that target with one of three container
 * slots, and it may shift the panel by one page. ScrollAuto then eases the clip offset and
 * position from curPos to tarPos, plays the page sound and refreshes neighbour pages once the
 * index has changed.
 */
using UnityEngine;

public class SetScrollViewPos : MonoBehaviour
{
    private UIPanel scrollView;
    public UILevelSelect levelSelect;

    private bool canMovAuto;
    private int curPos;
    private int tarPos;
    private float t;

    /// <summary>
    /// Width of one page in clip-offset pixels. Pages start at offset 9, so page n sits at n*450+9;
    /// page 1, for example, is at 459.
    /// </summary>
    private const int containerWidth = 450;
    private const int scrollviewOffset = 9;

    public int curNum;
    public bool canSetPos;

    /// <summary>
    /// Index before the latest swipe; PlayAudio, ResetScrollPanelPos and ScrollAuto compare the
    /// current index against it.
    /// </summary>
    private int oldIndex;
    // Use this for initialization
    void Start()
    {
        if (scrollView == null)
        {
            scrollView = transform.GetComponent<UIPanel>();
        }
        canMovAuto = false;
        // -2 marks that no touch has begun yet, which sends CalculateTarPos into its branch for a
        // negative start page.
        curNum = -2;
        canSetPos = false;
    }




    // Update is called once per frame
    void Update()
    {
        if (!canSetPos)
        {
            return;
        }

        if (Input.touchCount == 1)
        {

            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                curPos = (int)scrollView.clipOffset.x;
                tarPos = CalculateTarPos(curPos, containerWidth, scrollviewOffset, 16);

                ReplaceCellInfoOnTouchEnd();


                canMovAuto = true;

                PlayAudio();

            }
            else if (Input.touches[0].phase == TouchPhase.Began)
            {
                canMovAuto = false;
                // Page under the view when the finger lands; for example, a clip offset of 470
                // gives 470 / 450 = 1.
                curNum = (int)scrollView.clipOffset.x / containerWidth;
            }
        }


        if (canMovAuto)
        {
            ScrollAuto();
        }
    }

    /// <summary>
    /// 竖直方向拖动结束时所调动的函数
    /// </summary>
    void ReplaceCellInfoOnTouchEnd()
    {

        // The target becomes one of three container slots: index -1 uses the first (9), 15 the
        // last (909), and any other the middle (459). For the middle slot, ResetScrollPanelPos
        // first shifts the panel and curPos, so the ease runs from the shifted spot.
        if (levelSelect.CurIndex == -1)
        {
            levelSelect.SetMainContainer(0);
            tarPos = scrollviewOffset;
        }

        else if (levelSelect.CurIndex == 15)
        {
            levelSelect.SetMainContainer(2);
            tarPos = 2 * containerWidth + scrollviewOffset;
        }

        else
        {
            levelSelect.SetMainContainer(1);
            ResetScrollPanelPos();
            tarPos = containerWidth * 1 + scrollviewOffset;
        }

        // The change-page tutorial is marked as shown once a swipe lands on any index past -1.
        if (!DataManager.Instance.HasShowChangePageTutorial && levelSelect.CurIndex > -1)
        {
            DataManager.Instance.HasShowChangePageTutorial = true;
        }
    }

    /// <summary>
    /// 得到应该移动到的目标点位置
    /// </summary>
    /// <param name="curpos">当前坐标</param>
    /// <param name="width">每个单元的宽度</param>
    /// <param name="offset">每个单元的偏移量</param>
    /// <param name="maxNum">最大页数</param>
    int CalculateTarPos(int curpos, int width, int offset, int maxNum)
    {
        // Removes the page offset, then splits the position into a page number (div) and the
        // pixels past that page's start (mod). Example with curNum 1: curpos 559 becomes 550,
        // giving div 1 and mod 100. Since 100 exceeds 45 (10% of 450) and the next index is below
        // maxNum, CurIndex rises and the result is 2*450+9 = 909.
        curpos -= offset;


        int result;

        int div = curpos / width;


        // C# division truncates toward zero, so a slightly negative curpos gives div 0 and a
        // negative mod.
        int mod = curpos - div * width;

        // Resetting t restarts the ease that ScrollAuto runs after the touch ends.
        t = 0;

        if (curNum >= 0)
        {
            if (div >= curNum)
            {

                if (mod > (int)(width * 0.1f) && levelSelect.CurIndex + 1 < maxNum)
                {
                    oldIndex = levelSelect.CurIndex;
                    levelSelect.CurIndex++;
                    result = (div + 1) * width + offset;


                }
                else
                {
                    oldIndex = levelSelect.CurIndex;
                    result = div * width + offset;
                }
            }
            else
            {
                // Dragged back before the start page: if the drag stays within the last 10% of a
                // page (mod over 405), it snaps back to curNum; otherwise the index steps back and
                // the result is page div.
                if (mod > (int)(width * 0.9f))
                {
                    oldIndex = levelSelect.CurIndex;
                    result = curNum * width + offset;
                }
                else
                {
                    if (div < curNum)
                    {
                        oldIndex = levelSelect.CurIndex;
                        levelSelect.CurIndex--;
                    }
                    else
                    {
                        oldIndex = levelSelect.CurIndex;
                    }
                    result = div * width + offset;

                }
            }
        }

        else
        {
            if (div < curNum)
            {
                oldIndex = levelSelect.CurIndex;
                levelSelect.CurIndex--;
            }
            else
            {
                oldIndex = levelSelect.CurIndex;
            }
            result = div * width + offset;
        }
        
        return result;
    }

    void ScrollAuto()
    {
        // t grows by 3 per second, so the ease lasts about a third of a second; squaring t below
        // makes it start slowly and speed up.
        t += Time.deltaTime * 3;
        if (t > 1)
        {
            // Once done, t is pinned to 1 and execution falls through, so the last frame lands
            // exactly on tarPos.
            canMovAuto = false;
            t = 1;

            bool hasUnlock = false;
            // The finger hint on page 0 shows only if at least one of the PlayerPrefs keys
            // "Unlock4" to "Unlock62" exists.
            for (int i = 4; i < 63; i++ )
            {
                if (PlayerPrefs.HasKey("Unlock" + i.ToString()))
                {
                    hasUnlock = true;
                    break;
                }
            }

            if (levelSelect.CurIndex == 0 && hasUnlock)
            {
                levelSelect.firstPageFinger.gameObject.active = true;
            }
            else
            {
                levelSelect.firstPageFinger.gameObject.active = false;
            }


            // Neighbour pages are regenerated only when the index changed and is not an end page.
            if (oldIndex != levelSelect.CurIndex && levelSelect.CurIndex != -1 && levelSelect.CurIndex != 15)
            {
                levelSelect.GenratePreAndNextIndex();
            }



        }
        float interpolation = t * t;

        // The panel's local position is set to the negated clip offset, the same pairing that
        // SetScrollPanelPos uses.
        scrollView.transform.localPosition =
            -Vector3.Lerp(Vector3.right * curPos, Vector3.right * tarPos, interpolation);

        scrollView.clipOffset =
            Vector2.Lerp(Vector2.right * curPos, Vector2.right * tarPos, interpolation);
    }

    void ResetScrollPanelPos()
    {
        // Nothing shifts when the previous index was an end page (-1 or 15).
        if (oldIndex == -1 || oldIndex == 15)
        {
            return;
        }

        // A step back moves the clip offset forward by one page and a step forward moves it back.
        // curPos is then re-read, so ScrollAuto eases from the shifted position.
        if (oldIndex > levelSelect.CurIndex)
        {
            scrollView.transform.localPosition -= -Vector3.right * containerWidth;

            scrollView.clipOffset += Vector2.right * containerWidth;
            curPos = (int)scrollView.clipOffset.x;
            levelSelect.SetPreviousPageSpriteIndex();
        }
        else if (oldIndex < levelSelect.CurIndex)
        {
            scrollView.transform.localPosition += -Vector3.right * containerWidth;

            scrollView.clipOffset -= Vector2.right * containerWidth;
            curPos = (int)scrollView.clipOffset.x;
            levelSelect.SetNextPageSpriteIndex();
        }
    }

    public void SetScrollPanelPos(int index)
    {

        // The panel is looked up here too, because this method may run before Start.
        if (scrollView == null)
        {
            scrollView = transform.GetComponent<UIPanel>();
        }

        // The index is clamped to 0..3; for example, index 2 gives 2*450+9 = 909.
        index = Mathf.Clamp(index, 0, 3);
        float pos = index * containerWidth + scrollviewOffset;
        scrollView.transform.localPosition = -Vector3.right * pos;

        scrollView.clipOffset = Vector3.right * pos;
    }

    void PlayAudio()
    {
        // The page sound plays only when the swipe changed the index.
        if (oldIndex != levelSelect.CurIndex)
        {
            AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Page);
        }
    }
}
