/*
 * Base for components that display a value from an Indicable. If objectWithTarget is set, Awake
 * takes the first of its components that implements Indicable, replacing any assigned target, even
 * with null. It then calls initIndicator once and updateIndicator immediately and on each
 * onValueChanged until destroyed. Subclasses override the two hooks.
 */
using UnityEngine;

public abstract class IndicatorBase : MonoBehaviour 
{
	public GameObject	objectWithTarget;
	public Indicable	target;

	protected Indicable findInterface()
	{
		MonoBehaviour[] myC = objectWithTarget.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour component in myC)
		{
			var myInterfaces = component.GetType().GetInterfaces();
			foreach (var inter in myInterfaces)
			{
				if (inter == typeof(Indicable))
				{
					return (Indicable)component;
				}
			}
		}
		return null;
	}

	void Awake()
	{
		if (objectWithTarget!=null)
		{
			target = findInterface();
		}
		if (target != null)
		{
			initIndicator();
			target.onValueChanged+=onValueChanged;
			updateIndicator();
		}
	}

	void OnDestroy()
	{
		if (target!=null)
			target.onValueChanged-=onValueChanged;
	}

	void onValueChanged(float val)
	{
		updateIndicator();
	}

	public virtual void initIndicator()
	{
	}

	public virtual void updateIndicator()
	{
	}

}
