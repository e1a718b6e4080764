/*
 * Dpad input with optional smoothing. setAxis reduces each axis with MyMath.sign. When accelerated
 * is on, the result becomes a target that Update approaches by maxChange each frame.
 */
using UnityEngine;

public class TouchDpadAccel : TouchJoystick {
    public Vector2 lastAxis = new Vector2();
    public bool accelerated = true;
    public float maxChange = 0.05f;

    /// <summary>
    /// Moves currentVal toward wantedVal by at most maxChange without overshooting. Two nonzero
    /// signs that differ drop the value straight to 0. For example, from 0 toward 1 with maxChange
    /// 0.05, the value reaches 1 after 20 calls.
    /// </summary>
    public float AccelerateOneAxis(float currentVal, float wantedVal)
    {
        if (currentVal == wantedVal)
            return currentVal;
        float signA = MyMath.sign(currentVal);
        float signB = MyMath.sign(wantedVal);
        if (signA != signB && signB != 0.0f && signA != 0.0f)
        {
            return 0.0f;
        }
        if (currentVal < wantedVal)
        {
            currentVal += maxChange;
            if (currentVal > wantedVal)
                currentVal = wantedVal;
        }
        else
        {
            currentVal -= maxChange;
            if (currentVal < wantedVal)
                currentVal = wantedVal;
        }
        return currentVal;
    }

    /// <summary>
    /// Runs once per frame, so the ramp speed depends on frame rate.
    /// </summary>
    public void Update()
    {
        if (accelerated == true)
        {
            axis.x = AccelerateOneAxis(axis.x, lastAxis.x);
            axis.y = AccelerateOneAxis(axis.y, lastAxis.y);
        }
    }
    
    public override void setAxis(Vector2 smer)
    {
        smer.x = MyMath.sign(smer.x);
        smer.y = MyMath.sign(smer.y);
        if (accelerated == true)
        {
            lastAxis = smer;
        }
        else
        {
            // With smoothing off, the new direction is applied immediately.
            axis = smer;
        }
        
    }
}
