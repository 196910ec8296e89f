using UnityEngine;
using System.Collections;

/****

TOOLTIP TRIGGER SCRIPT

See "PrologueHUD.cs" for tooltip data..

Attach this to a collider in a level, set up a tooltip index, and Easy Tooltips are enabled.

*****/


public class PrologueTooltipTriggerScript : MonoBehaviour
{
	/// <summary>
	/// Zero means no tooltip, and the trigger then never fires.
	/// </summary>
	public int TooltipId;
	private bool HasActivated = false;
	
	void OnTriggerEnter()
	{
		// Only the first entry counts, so the tooltip shows once per object lifetime.
		if (!HasActivated && TooltipId != 0)
			StartCoroutine("ActivateTooltip");
	}
	
	IEnumerator ActivateTooltip()
	{
		// Set before the wait so a second entry during the delay cannot start another coroutine.
		HasActivated = true;
		PrologueHUD.DisableActiveTooltip();
		// The old tooltip is cleared at once and the new one appears a second later.
		yield return new WaitForSeconds(1f);
		PrologueHUD.ActivateTooltip(TooltipId);
	}
}
