/*
 * Hint area. On enter it unlocks the first saved count of hints for this UID, then publishes its
 * UID and hints to HintController and sets the bulb blinking. On exit it clears that shared state
 * only if it still belongs to this trigger. The unlock also runs in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class HintTrigger : Trigger, IObjectUID {
    [HideInInspector]
    public int UID;

    public HintDef[] hints;
    private bool firstTime;

    public int GetUID() {
        return UID;
    }

    public void SetUID(int value) {
        UID = value;
    }

    protected override void Awake() {
        base.Awake();
        firstTime = true;
        CheckItemCollected();
    }

    void CheckItemCollected() {
        SaveHintData data = SaveManager.GetHint(UID);
        if (data != null && hints != null) {
            for (int i=0; i<hints.Length; i++) {
                // Example: a saved count of 2 unlocks hints[0] and hints[1]. Entries beyond count
                // are left as they are, not re-locked.
                if (i < data.count) {
                    hints[i].unlocked = true;
                }
            }
            Debug.Log("Hint UID: " + UID.ToString() + ", total hints: " + data.count.ToString() + " collected");
        }
    }

    override protected void OnCoarseTriggerEnter() {
        CheckItemCollected();
        firstTime = false;
        HintController.HintUID = UID;
        HintController.bulbBlinking = true;
        HintController.hints = hints;
    }

    override protected void OnCoarseTriggerExit() {
        // firstTime is cleared on enter, so an exit with no enter before it changes nothing.
        if (!firstTime) {
            // Turn off the hints only if we turned them on.
            if (HintController.HintUID == UID) {
		        HintController.HintUID = -1;
                HintController.bulbBlinking = false;
                HintController.hints = null;
            }
            firstTime = false;
        }
    }
}
