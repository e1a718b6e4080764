/*
 * Keeps a static coin count and GUI flag. Both are reset when the component wakes and again when
 * it is destroyed, so each scene with a purse starts at zero.
 */
using UnityEngine;

public class CoinPurse : MonoBehaviour {
    private static CoinPurse instance = null;
    public static CoinPurse Instance
    {
        get
        {
            return instance;
        }
    }

    public static int coinCount;
    public static bool showGui;

    void Awake()
    {
        instance = this;
        coinCount = 0;
        showGui = true;
    }

    /// <summary>
    /// Resetting here as well clears the static values even if the next scene has no purse.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
        coinCount = 0;
        showGui = true;
    }

    public static void enableGui(bool enable)
    {
        if(enable)
        {
            showGui = true;
        }
        else
        {
            showGui = false;
        }
    }

    public static void addCoin()
    {
        coinCount++;
    }

    public static int getCoins()
    {
        return coinCount;
    }
}
