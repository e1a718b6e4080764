/*
 * Toggles a GameObject between two states: startOn on Awake and on reset, and its opposite on
 * effect start. IsOn reads the object's own active flag.
 */
using UnityEngine;

public class EffectActivateGameobject : EffectBase
{
	public GameObject go;
	public bool startOn;
	public bool recursively = false;

    public void Awake()
    {
        setActive(startOn);
    }

	public override void effectStart()
	{
		callOnEffectStarted();
		setActive(!startOn);
		callOnEffectFinished();
	}

    public override void effectReset()
    {
        callOnEffectRestarting();
        setActive(startOn);
        callOnEffectRestarted();
    }

	protected void setActive(bool a)
	{
        go.SetActive(a);
	}
	
	public bool IsOn()
	{
		return go.active;
	}
}
