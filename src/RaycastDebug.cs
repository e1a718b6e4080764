using UnityEngine;


/// <summary>
/// Debugging tool -- logs the name of the object hit by raycast under the position of the touch (EditorModeScript)
/// </summary>
public class RaycastDebug : TouchButton {

    protected override void onFingerDown(int finger, Vector2 coords)
    {
        RaycastHit raycastHit;
        if (CameraManager.raycast(coords, out raycastHit))
        {
            Debug.Log("raycast hit: " + raycastHit.collider.name);
        }
    }
}
