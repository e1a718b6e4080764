/*
 * Guides the player toward a hidden object with an animated help cursor drawn in HUD space. On
 * Start it gets the scene object and its HUD counterpart from HiddenObjects and poses the cursor
 * on the first frame of the tap clip. Each Update alternates between two targets every 3 seconds:
 * the HUD icon, with the animation stopped, and the scene object mapped from the main camera into
 * the HUD camera, where the tap plays. The cursor eases toward the current target and mirrors
 * depending on its side of the HUD view; it hides while either object is missing.
 */
using UnityEngine;

public class HiddenObjectHelp : MonoBehaviour
{
    public HiddenObjects hiddenObjects;

    public GameObject helpCursor;
    public Camera hudCamera;
    public Camera mainCamera;

    public Animation cursorAnimation;
    public AnimationClip tapAnimationClip;

    private GameObject hiddenObject;
    private GameObject hudHiddenObject;

    private Vector3 destination;

    private bool showHO;

    private float cursorSpeed = 5.0f;
    /// <summary>
    /// Starting above 3 makes the first Update switch phases at once and reset the timer to 0.
    /// </summary>
    private float duration = 4;

    private void Start()
    {
        destination = helpCursor.transform.position;

        hiddenObjects.GetHiddenObject(out hiddenObject, out hudHiddenObject);

        // Sampling the clip at time 0 while it is briefly enabled poses the cursor on its first
        // frame without playing it.
        cursorAnimation[tapAnimationClip.name].time = 0.0f;
        cursorAnimation[tapAnimationClip.name].enabled = true;
        cursorAnimation.Sample();
        cursorAnimation[tapAnimationClip.name].enabled = false;
    }

    private void Update()
    {
        if (hiddenObject != null && hudHiddenObject != null)
        {
            if (showHO)
            {
                destination = GetPointerPosition(hiddenObject.transform.position);
                // Keep the cursor's own depth so that only x and y chase the target.
                destination.z = helpCursor.transform.position.z;

                // In the object phase the tap waits until the timer passes 1, giving the cursor a
                // second to travel before it taps.
                if (duration > 1.0f)
                {
                    if (!cursorAnimation.isPlaying)
                    {
                        cursorAnimation.CrossFade(tapAnimationClip.name);
                    }
                }
                else if (cursorAnimation.isPlaying)
                {
                    cursorAnimation.Stop();
                }
            }
            else
            {
                destination = GetPointerPositionHud(hudHiddenObject.transform.position);
                destination.z = helpCursor.transform.position.z;

                if (cursorAnimation.isPlaying)
                {
                    cursorAnimation.Stop();
                }
            }

            float deltaTime = Time.deltaTime;
            // A lerp factor of 5 × deltaTime covers a fixed share of the remaining gap each frame;
            // at 60 fps that is about 8%, so the cursor slows as it nears the target.
            Vector3 pointerPosition = Vector3.Lerp(helpCursor.transform.position, destination, cursorSpeed * deltaTime);

            helpCursor.transform.position = pointerPosition;

            Vector3 newPosition = pointerPosition;

            // Each phase lasts 3 seconds, then showHO flips and the timer restarts from 0.
            if (duration < 3.0f)
            {
                duration += deltaTime;
            }
            else
            {
                if (showHO)
                {
                    showHO = false;
                }
                else
                {
                    showHO = true;
                }

                duration = 0.0f;
            }

            ShowCursor(true);

            // Centre of the HUD view at the cursor's depth; left of it the scale x stays 1, right
            // of it the cursor is mirrored to -1.
            Vector3 cameraPosition = hudCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, Mathf.Abs(newPosition.z - hudCamera.transform.position.z)));
            Vector3 newScale = Vector3.one;

            if (newPosition.x - cameraPosition.x < 0.0f)
            {
                newScale.x = 1;
            }
            else
            {
                newScale.x = -1;
            }

            helpCursor.transform.localScale = newScale;
        }
        else
        {
            ShowCursor(false);
        }
    }

    /// <summary>
    /// Maps a point in and back out through the HUD camera, for targets that are already in HUD
    /// space.
    /// </summary>
    private Vector3 GetPointerPositionHud(Vector3 position)
    {
        Vector3 cameraPosition = hudCamera.WorldToViewportPoint(position);
        float distance = Mathf.Abs(helpCursor.transform.position.z - hudCamera.transform.position.z);

        return hudCamera.ViewportToWorldPoint(new Vector3(cameraPosition.x, cameraPosition.y, distance));
    }

    /// <summary>
    /// Projects a scene point through the main camera's viewport and back out through the HUD
    /// camera, so the cursor sits over the object on screen at its own distance from the HUD
    /// camera.
    /// </summary>
    private Vector3 GetPointerPosition(Vector3 position)
    {
        Vector3 cameraPosition = mainCamera.WorldToViewportPoint(position);
        float distance = Mathf.Abs(helpCursor.transform.position.z - hudCamera.transform.position.z);

        return hudCamera.ViewportToWorldPoint(new Vector3(cameraPosition.x, cameraPosition.y, distance));
    }

    private void ShowCursor(bool visible)
    {
        // Toggles only when the state differs, so SetActive is not called every frame.
        if (helpCursor != null && helpCursor.active != visible)
        {
            helpCursor.SetActive(visible);
        }
    }
}
