using UnityEngine;

public class ModifyMeshByPlatformGUI : MonoBehaviour
{
    public ModifyPlatform[] platforms;

    public MeshFilter mf;

    private void Awake()
    {
        // Without a MeshFilter there is nothing to hide or swap, so the platform list is ignored.
        if (mf == null) return;

        QualitySettingsManager.Device device = QualitySettingsManager.device;
        bool supportInAppPurchases                         = QualitySettingsManager.supportInAppPurchases;

        // Entries apply in array order, so a later matching entry's mesh replaces an earlier one.
        for (int i = 0; i < platforms.Length; i++)
        {
            if (platforms[i] == null) continue;

            // An entry marked TRUE applies only when in-app purchases are supported, FALSE only
            // when they are not, and NONE in either case.
            if (platforms[i].inAppPurchases == NONE_TRUE_FALSE.TRUE && !supportInAppPurchases)
            {
                continue;
            }
            else if (platforms[i].inAppPurchases == NONE_TRUE_FALSE.FALSE  && supportInAppPurchases)
            {
                continue;
            }
            else if (platforms[i].device == device || platforms[i].device == QualitySettingsManager.Device.NONE)
            {
                // A device of NONE matches every device.
                if(!platforms[i].visible)
                {
                    // Deactivating first hides the object at once, because Destroy only takes
                    // effect after the current frame.
                    mf.gameObject.SetActive(false);
                    Destroy(mf.gameObject);
                }
                else if(mf != null && platforms[i].mesh != null)
                    mf.mesh = platforms[i].mesh;
            }
        }
    }
}
