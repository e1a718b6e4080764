/*
 * Resumes the linked ObjectMover when this object's renderer becomes visible and stops it when it
 * is hidden.
 */
using UnityEngine;

public class ObjectMoverPauser : MonoBehaviour
{
    public ObjectMover moverToPause;

    public void OnBecameVisible()
    {
        if (moverToPause != null) moverToPause.move();
    }
    public void OnBecameInvisible()
    {
        if (moverToPause != null) moverToPause.stop();
    }
}
