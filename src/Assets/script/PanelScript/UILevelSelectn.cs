/*
 * Level-select panel over 64 levels in groups of four, where the fourth level of each group is a
 * bonus level. A page index from -1 to 15 picks which groups the three LevelCell containers show.
 * PanelStart first unlocks levels from stars, then opens on the page holding the highest unlocked
 * regular level. A 12-slot array keeps random sprite numbers for the previous, current and next
 * pages and is shifted by the page methods; the page index is saved to PlayerPrefs when the panel
 * is disabled.
 */
using System.Collections.Generic;

using UnityEngine;

public class UILevelSelect : UIPanelFunc
{
    public UIPanel scrollView;
    public UIGrid levelGrid;
    public List<LevelCell> levelContainerList;
    public GameObject crossBtn;
    public SetScrollViewPos setScrollPos;
    public TweenPosition firstPageFinger;
    public int curIndex;
    public UILabel totalStarNumLabel;
    public int[] spriteNameIndexList;
    /// <summary>
    /// Three pages of four slots each: 0-3 previous, 4-7 current, 8-11 next.
    /// </summary>
    private int[] spriteIndexList = new int[12];

    public int CurIndex 
    {
        get
        {
            return curIndex;
        }
        set
        {
            // Any value that clamps into 0..15 marks the change-page tutorial as shown, so
            // PanelStart does this whenever Unlock0 exists.
            curIndex = Mathf.Clamp(value, -1, 15);
            if (curIndex > -1)
            {
                DataManager.Instance.HasShowChangePageTutorial = true;
            }
        }
    }
 
    private void CanSetPos()
    {
        setScrollPos.canSetPos = true;
    }

    /// <summary>
    /// Edge pages fill only two containers. At -1, case 0 gives cells -1 and 0. At 15, case 2 gives
    /// containers 1 and 2 cells 14 and 15 and leaves container 0 as it was.
    /// </summary>
    public void SetMainContainer(int index)
    {
        switch (index)
        {
            case 0:
                {
                    levelContainerList[0].Index = CurIndex;
                    levelContainerList[1].Index = CurIndex + 1;
                    break;
                }
            case 1:
                {
                    levelContainerList[0].Index = CurIndex-1;
                    levelContainerList[1].Index = CurIndex;
                    levelContainerList[2].Index = CurIndex + 1;
                    break;
                }
            case 2:
                {
                    levelContainerList[1].Index = CurIndex - 1;
                    levelContainerList[2].Index = CurIndex;
                    break;
                }
        }
    }

    /// <summary>
    /// Scans down from 63 for the highest unlocked regular level. PanelStart only calls this when
    /// Unlock0 exists, so the scan stops at level 0 at the latest.
    /// </summary>
    private int GetFirstPlayLevelIndex()
    {
        for (int i = 63; i >= 0; i --)
        {
            if (i % 4 != 3 )
            {
                if (PlayerPrefs.HasKey("Unlock" + i.ToString()))
                {
                    return i;
                } 
            }
        }
        return 1;        
    }

    protected override void PanelStart()
    {
        // Unlocks are refreshed before the Unlock keys are read below, so stars earned since the
        // last visit can move the starting page.
        CheckStarNum();
        totalStarNumLabel.text = ":" + DataManager.Instance.TotalStarNum.ToString();
        firstPageFinger.gameObject.active = false;
        if (!PlayerPrefs.HasKey("Unlock0"))
        {
            CurIndex = -1;
        }
        else
        {
            // For example, level 13 sits on page 13 / 4 = 3.
            CurIndex = GetFirstPlayLevelIndex() / 4;
        }
        
        if (curIndex == -1)
        {
            SetMainContainer(0);
            setScrollPos.SetScrollPanelPos(0);
        }
        else if (curIndex == 15)
        {
            SetMainContainer(2);
            setScrollPos.SetScrollPanelPos(2);
        }
        else
        {
            SetMainContainer(1);
            setScrollPos.SetScrollPanelPos(1);
        }
        
        InitAllButton();
        Invoke("CanSetPos", 0.5f);
        GenerateRandomTextSprite();
    }

    public void GenerateRandomTextSprite()
    {
        for (int i = 0; i < 12; i ++)
        {
            if (i % 4!= 3)
            {
                // Unity's integer Random.Range excludes the upper bound, so regular slots get 4 to
                // 8 and bonus slots get 1 to 3.
                spriteIndexList[i] = Random.Range(4, 9);
            }
            else // Bonus level
            {
                spriteIndexList[i] = Random.Range(1, 4);
            }
        }        
    }

    /// <summary>
    /// Refills only the previous and next pages and keeps the current one.
    /// </summary>
    public void GenratePreAndNextIndex()
    {
        for (int i = 0; i < 4; i++)
        {
            if (i % 4 != 3)
            {
                spriteIndexList[i] = Random.Range(4, 9);
                spriteIndexList[i + 8] = Random.Range(4, 9);
            }
            else // Bonus level
            {
                spriteIndexList[i] = Random.Range(1, 4);
                spriteIndexList[i + 8] = Random.Range(1, 4);
            }
        }     
    }

    /// <summary>
    /// Shifts current into next and previous into current. Slots 0-3 keep their old values until
    /// they are regenerated.
    /// </summary>
    public void SetPreviousPageSpriteIndex()
    {
        for (int i = 0; i < 4; i++)
        {
            spriteIndexList[i + 8] = spriteIndexList[i + 4];
            spriteIndexList[i + 4] = spriteIndexList[i];
        }        
    }

    /// <summary>
    /// Shifts next into current and current into previous. Slots 8-11 keep their values, so
    /// GenratePreAndNextIndex is needed to get a fresh next page.
    /// </summary>
    public void SetNextPageSpriteIndex()
    {
        for (int i = 0; i < 4; i ++)
        {
            spriteIndexList[i] = spriteIndexList[i + 4];
            spriteIndexList[i + 4] = spriteIndexList[i + 8];
        }        
    } 

    void Awake()
    {
        CalculateSpriteNameIndexList();
    }

    void SetFirstPageFingerState(bool isActive)
    {
        // Once the tutorial is marked as shown, the finger stays hidden whatever isActive says.
        if (DataManager.Instance.HasShowChangePageTutorial)
        {
            firstPageFinger.gameObject.active = false;
            return;
        }

        if (isActive)
        {
            firstPageFinger.gameObject.active = true;
            firstPageFinger.from = new Vector3(150f, -200f, 0);
            firstPageFinger.to = new Vector3(80f, -200f, 0);
            firstPageFinger.duration = 1f;
            firstPageFinger.style = UITweener.Style.Loop;
            firstPageFinger.ResetToBeginning();
            firstPageFinger.PlayForward();
        }
        else
        {
            firstPageFinger.gameObject.active = false;
        }        
    }

    protected override void InitAllButton()
    {
        ButtonBase btnBase = InitSingleButton(crossBtn);
        btnBase.OnClick = OnCrossBtnClick;
        btnBase.Init(false, true, true);
    }

    private void OnCrossBtnClick(ButtonBase btnBase)
    {
        UIManager.Instance.DisableUIPanel(curPanelType);
    }

    protected override void OnPanelDepthSet()
    {
        // Keeps the scroll view one depth above the panel, so it moves with the panel whenever the
        // panel is restacked.
        scrollView.depth = Depth + 1;
    }

    void OnDisable()
    {
        PlayerPrefs.SetInt("LevelCurIndex", CurIndex);
        PlayerPrefs.Save();
    }

    void CalculateSpriteNameIndexList()
    {
        int spriteIndex = 0;
        int spriteMiddleIndex = 0;
        int spriteEasyIndex = 0;

        spriteNameIndexList = new int[64];
        for (int i = 0; i < spriteNameIndexList.Length; i ++)
        {
            int rowIndex = i % 4;
            // Bonus level
            if (rowIndex == 3)
            {
                // Bonus levels cycle 1, 2, 3 by group: level 7 is in group 1 and gets 1 % 3 + 1 =
                // 2.
                spriteNameIndexList[i] = i / 4 % 3 + 1; // 0 ~ 2, + 1
            }
            else
            {
                // Maps a regular level to its position among regular levels only, three per group.
                // Level 5 becomes 1 * 3 + 1 = 4, and level 62 gives 47, so levelTypeList needs 48
                // entries.
                rowIndex = i / 4 * 3 + i % 4;
                
                // Each type keeps its own counter, so each type's sprites rotate independently. A
                // type other than 1, 2 or 3 leaves the entry at 0.
                switch(DataManager.Instance.levelTypeList[rowIndex])
                {
                    case 1:
                        spriteNameIndexList[i] = spriteIndex % 2  + 1; // (1, 2)
                        spriteIndex ++;
                        break;
                    case 2:
                        spriteNameIndexList[i] = spriteMiddleIndex % 3 + 1; // (1, 2, 3)
                        spriteMiddleIndex ++;    
                        break;
                    case 3:
                        spriteNameIndexList[i] = spriteEasyIndex % 3 + 1; // (1, 2, 3)
                        spriteEasyIndex ++; 
                        break;                    
                }
            }            
        }
    }

    private void CheckStarNum()
    {
        int totalStarNum = DataManager.Instance.TotalStarNum;
        for (int i = 0; i < 64; i ++)
        {
            bool prevLevelCleared = true;
            // Bonus levels skip the previous-level check and depend on the star threshold alone.
            if (i % 4 != 3)
            {
                int preLevelIndex = i - 1;
                if (i % 4 == 0)
                {
                    // The first level of a group looks past the preceding bonus level: level 4
                    // checks LevelStar2, while level 5 checks LevelStar4.
                    preLevelIndex = i - 2;
                }
                int starNum = PlayerPrefs.GetInt("LevelStar" + preLevelIndex.ToString(), 0);
                if (starNum == 0)
                {
                    prevLevelCleared = false;
                }
            }
            if (prevLevelCleared && totalStarNum >= DataManager.Instance.unlockStarNumList[i])
            {
                // An existing Unlock key is left untouched; only the key's presence matters here,
                // not its value.
                if (!PlayerPrefs.HasKey("Unlock" + i.ToString()))
                {
                    PlayerPrefs.SetInt("Unlock" + i.ToString(), 0);
                }
            }
        }
        PlayerPrefs.Save();
    }
}
