using UnityEngine;

public class EffectCameraEnable : EffectBase
{


    public Camera cameraToSwitch;
    public bool startOn;

    public void Awake() //call earlier so it would execute properly every time 
    {
        if (cameraToSwitch == null) //if the camera to switch is null get it from this GameObject
        {
            cameraToSwitch = gameObject.GetComponent<Camera>();
        }
        cameraToSwitch.enabled = startOn;
    }

    public override void effectStart() 
    {
        callOnEffectStarted();
        cameraToSwitch.enabled = !startOn;
        callOnEffectFinished();
    }

    public override void effectReset()
    {
        callOnEffectRestarting();
        cameraToSwitch.enabled = startOn;
        callOnEffectRestarted();
    }
}
