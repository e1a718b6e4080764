/*
 * Base touch button. A finger-down whose raycast hits colider claims that finger. Lifting the same
 * finger clears the claim and raises onRelease, then onReleaseAdvanced with this button.
 * fingerDown -1 means the button is not held.
 */
using UnityEngine;

public class TouchButton : MonoBehaviour
{
    public delegate void ButtonRelease();
    public event ButtonRelease onRelease;
    public delegate void ButtonReleaseAdvanced(TouchButton button);
    public event ButtonReleaseAdvanced onReleaseAdvanced;
    protected GameObject colider;
    protected bool isMouseDown = false;
    protected int fingerDown = -1;

    public virtual  void Awake()
    {
        // Defaults to this GameObject. Hit tests compare against it, so subclasses may reassign
        // it.
        colider =  gameObject;
        FingerGestures.OnFingerDown += onFingerDown;
        FingerGestures.OnFingerUp += onFingerUp;
    }

    public virtual void OnDestroy()
    {
        FingerGestures.OnFingerDown -= onFingerDown;
        FingerGestures.OnFingerUp -= onFingerUp;
        fingerDown = -1;
    }

    public bool isBeingTouched()
    {
        if (fingerDown == -1)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Clears the claim without raising either release event.
    /// </summary>
    public void stopTouch()
    {
        fingerDown = -1;
        isMouseDown = false;
    }

    protected virtual void onFingerDown(int finger, Vector2 coords)
    {
        RaycastHit hit;
        if (CameraManager.raycast(coords, out hit))
        {
            if (colider == hit.collider.gameObject)
            {
                fingerDown = finger;
                isMouseDown = true;
            }
        }
    }
    
      protected virtual void onFingerUp(int finger, Vector2 coords, float time)
      {
          // Lifting any other finger is ignored.
          if (finger == fingerDown)
          {
              fingerDown = -1;
              if (onRelease != null)
                  onRelease();
              if(onReleaseAdvanced !=null)
                  onReleaseAdvanced(this);
              isMouseDown = false;
          }
      }
}
