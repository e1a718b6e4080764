/*
 * Scales the object between sizeMin and sizeMax by the target's value within its range, after
 * swapping a reversed range and clamping the value.
 */
using UnityEngine;

public class IndicatorSize : IndicatorBase 
{
	public Vector3 sizeMin = Vector3.zero;
	public Vector3 sizeMax = Vector3.one;

	public override void initIndicator()
	{
	}

	public override void updateIndicator()
	{
		var min = target.getMin();
		var max = target.getMax();

		if (max < min)
		{
			//swap
			float tmp = min;
			min = max;
			max = tmp;
		}

		var val = target.getVal();
	
		if (val < min)
		{ val = min; }
		
		if (val > max)
		{ val = max; }

		// With a range of 0 to 4 and a value of 1, t is 0.25, so the scale is a quarter of the way
		// to sizeMax.
		var t = (val-min)/(max-min);

		transform.localScale = Vector3.Lerp(sizeMin, sizeMax, t);
	}

}
