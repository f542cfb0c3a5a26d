/*
 * One page of level buttons. Setting Index gives each SingleLevel child the index page*4+slot, so
 * page 2 gets 8 to 11. A negative index makes it the tutorial page: slots 0 and 3 are hidden, the
 * "Tutorial" child is shown, and slots 1 and 2 get -4 and -3. An index above 15 is stored but
 * changes nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCell : MonoBehaviour {

    public List<SingleLevel> singleLevelList;
    public List<UISprite> textSpriteList;

    int m_index;
    GameObject tutorialTitle;
	// Use this for initialization
	void Start () 
    {
	}


    public int Index
    {
        get
        {
            return m_index;
        }

        set
        {
            m_index = value;
            if (m_index > 15)
            {
                return;
            }
            if (tutorialTitle == null)
            {
                // The "Tutorial" child is looked up once and cached; if it is missing, the field
                // stays null and the title steps are skipped.
                Transform trans = transform.Find("Tutorial");
                if (trans != null)
                {
                    tutorialTitle = trans.gameObject;
                }
            }

            if (m_index < 0)
            {
                singleLevelList[0].gameObject.SetActiveRecursively(false);
                singleLevelList[3].gameObject.SetActiveRecursively(false);
                if (tutorialTitle != null)
                {
                    tutorialTitle.active = true;
                }
            }else
            {
                if (tutorialTitle != null)
                {
                    tutorialTitle.active = false;
                }
            }
            

            for (int i = 0; i < singleLevelList.Count; i++)
            {
                if (m_index < 0)
                {
                    if (i == 1)
                    {
                        singleLevelList[i].Index = -4;
                    }
                    else if (i == 2)
                    {
                        singleLevelList[i].Index = -3;
                    }

                    continue;
                }

                // Slots 0 and 3 are shown again when the cell switches back from the tutorial
                // page.
                if (!singleLevelList[0].gameObject.active)
                {
                    singleLevelList[0].gameObject.SetActiveRecursively(true);
                }
                if (!singleLevelList[3].gameObject.active)
                {
                    singleLevelList[3].gameObject.SetActiveRecursively(true);
                }

                singleLevelList[i].Index = Index * 4 + i;

            }
        }
    }
}
