/*
 * Links this object to the KnifeWoundMgr on its parent, and on disable clears the manager's
 * changed flag and decrements its sutureInt.
 */
using UnityEngine;

public class OnNeedleCollide : MonoBehaviour {

    public int index;

    KnifeWoundMgr woundMgrScript;

	// Use this for initialization
	private void Start () 
    {
        woundMgrScript = transform.parent.GetComponent<KnifeWoundMgr>();
        if (woundMgrScript == null)
        {
            Destroy(gameObject);
        }
    }

    void OnDisable()
    {
        // Destroy in Start also fires OnDisable, so an object without a manager returns here.
        if (woundMgrScript == null)
        {
            return;
        }
        woundMgrScript.changed = false;
        woundMgrScript.sutureInt--;
    }
	
}
