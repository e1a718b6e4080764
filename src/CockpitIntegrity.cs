/*
 * Tracks cockpit damage through static state that Awake copies from inspector fields. Each damage
 * call shakes the cockpit and reveals one more crack mesh, and once hits outnumber the cracks it
 * loads the gameOver scene. A crack counts as shown when its MeshRenderer is enabled.
 */
using UnityEngine;

public class CockpitIntegrity : MonoBehaviour
{

    const int leftWindow = -1;
    const int middleWindow = 0;
    const int rightWindow = 1;
    public static GameObject[] crackIndicators;
    public GameObject[] cracks;
    public static int dmg;
    public static GameObject cockpit;
    public GameObject cockpit0;

    public static CockpitIntegrity instance = null;
    public static CockpitIntegrity Instance
    {
        get
        {
            return instance;
        }
    }

    void  Awake()
    {
        instance = this;
        crackIndicators = cracks;
        dmg = 0;
        cockpit = cockpit0;
    }

    /// <summary>
    /// dmg rises on every call, so with three cracks the fourth hit ends the game.
    /// </summary>
    public static void damage(int window = middleWindow)
    {
        dmg++;
        ObjectShaker shaker = cockpit.GetComponent<ObjectShaker>();
        shaker.start();
        if (dmg <= crackIndicators.Length)
        {
            int index = selectNextCrack(window);
            activateCrack(index);
        }
        else
        {
            Application.LoadLevel("gameOver");
        }
    }

    /// <summary>
    /// Looks down from window to index 0 for an unshown crack, then up from max(window, 0); the
    /// left window (-1) skips the first loop. If every crack is shown it returns 0.
    /// </summary>
    public static int selectNextCrack(int window = middleWindow)
    {
        //zkouším hledat prasklou pred oknem
        for (int i = window; i >= 0; i--)
        {
            if (!isCracked(i))
            {
                return i;
            }
        }
        for (int i = Mathf.Max(window, 0); i < crackIndicators.Length; i++)
        {
            if (!isCracked(i))
            {
                return i;
            }
        }
        return middleWindow;
    }

    public static bool activateCrack(int index = middleWindow)
    {
        if (!isCracked(index))
        {
            MeshRenderer ren = crackIndicators[index].GetComponent<MeshRenderer>();
            ren.enabled = true;
            return true;
        }
        return false;
    }

    public static bool isCracked(int index)
    {
        MeshRenderer ren = crackIndicators[index].GetComponent<MeshRenderer>();
        return ren.enabled;
    }

}
