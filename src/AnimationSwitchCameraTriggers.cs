/*
 * Toggles a pair of camera triggers so that only one is live. ResetCameraTriggers turns A on and B
 * off, and SwitchCameraTriggers does the reverse. Either field may be left unset; the null checks
 * then skip it.
 */
using UnityEngine;

/// <summary>
/// Helper script to activate/deactivate a pair of camera triggers in a level 
/// </summary>
public class AnimationSwitchCameraTriggers : MonoBehaviour
{

    public CameraTrigger camTriggerA;
    public CameraTrigger camTriggerB;


    public void ResetCameraTriggers()
    {
        if (camTriggerA != null)
        {
            // When a trigger is switched on, its GameObject is activated before the component is
            // enabled. When a trigger is switched off, the component is disabled first and then
            // its GameObject.
            camTriggerA.gameObject.SetActive(true);
            camTriggerA.enabled = true;
        }
        if (camTriggerB != null)
        {
            camTriggerB.enabled = false;
            camTriggerB.gameObject.SetActive(false);
        }
    }



    public void SwitchCameraTriggers()
    {
        Debug.Log("SwitchCameraTriggers");
        if (camTriggerB != null)
        {
            camTriggerB.gameObject.SetActive(true);
            camTriggerB.enabled = true;
        }
        if (camTriggerA != null)
        {
            camTriggerA.enabled = false;
            camTriggerA.gameObject.SetActive(false);
        }
    }


}
