/*
 * Static helpers that keep spline indices and positions in range, either by clamping to the ends
 * or by wrapping around according to a wrap mode.
 */
using UnityEngine;

public class SplineUtil
{
  /// <summary>
  /// Pins idx to 0..len-1, so with len 5 an index of 7 becomes 4 and -2 becomes 0.
  /// </summary>
  public static int ClampIndex(int idx, int len)
  {
    if (idx < 0)
      idx = 0;
    else if (idx > len - 1)
      idx = len - 1;
    return idx;
  }

  public static int WrapIndex(int idx, int len)
  {
    if (idx < 0)
      idx = (len + (idx % len)) % len;
    else if (idx >= len - 1)
      idx = idx % len;
    return idx;
  }

  public static float WrapPosition(BaseSpline.SplineWrapMode wrapmode, float pos, float len)
  {
    switch (wrapmode)
    {
      case BaseSpline.SplineWrapMode.Loop:
        if (pos < 0f)
        {
          // Adds whole lengths until pos is non-negative: with len 1, pos -2.5 gives loopCount 3
          // and ends at 0.5.
          int loopCount = (int)(-pos / len) + 1;
          pos += loopCount * len;
        }
        else if (pos >= len)
        {
          int loopCount = (int)(pos / len);
          pos -= loopCount * len;
        }
        break;
      case BaseSpline.SplineWrapMode.PingPong:
        if (pos < 0f)
        {
          int loopCount = (int)(-pos / len) + 1;

          // An even loop count keeps the direction and an odd one mirrors it, so with len 1, pos
          // -0.3 has loopCount 1 and becomes 0.3.
          if (loopCount % 2 == 0)
            pos = pos + (loopCount * len);
          else
            pos = len - (pos + loopCount * len);
        }
        else if (pos >= len)
        {
          int loopCount = (int)(pos / len);
          // With len 1, pos 1.3 has loopCount 1, which is odd, so it reflects to 0.7.
          if (loopCount % 2 == 0)
            pos = pos - (loopCount * len);
          else
            pos = len - (pos - loopCount * len);
        }
        break;

      case BaseSpline.SplineWrapMode.Repeat:
        if (pos < 0f)
        {
          int loopCount = (int)(-pos / len) + 1;
          pos += loopCount * len;
        }
        else if (pos >= len)
        {
          int loopCount = (int)(pos / len);
          pos -= loopCount * len;
        }
        break;
      case BaseSpline.SplineWrapMode.Once:
        if (pos < 0f)
          pos = 0f;
        else if (pos > len)
          pos = len;
        break;
    }
    return pos;
  }
}
