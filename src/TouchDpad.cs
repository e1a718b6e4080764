/*
 * Stores joystick input after passing each axis through MyMath.sign.
 */
using UnityEngine;

public class TouchDpad : TouchJoystick 
{
    public override void setAxis(Vector2 smer)
    {
        smer.x = MyMath.sign(smer.x);
        smer.y = MyMath.sign(smer.y);
        axis = smer;
    }
}
