/*
 * Relays OnHammerHitSth calls to the assigned Hammer component's OnHammerHit.
 */
using UnityEngine;

public class OnHammerHit : MonoBehaviour {

	public Hammer hammerScript;

    public void OnHammerHitSth()
    {
        hammerScript.OnHammerHit();
    }
}
