/*
 * The skins store screen's flag, as BulbsPaymentManager and MegaPacksPaymentManager keep theirs:
 * initStore false skips the store connection once (a popup over the screen closes).
 */
using UnityEngine;

public class SkinsPaymentManager : MonoBehaviour
{
    public static bool initStore = true;
}
