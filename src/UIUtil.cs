/*
 * Reads the CanvasScaler on the object named Canvas to scale rects by screen width over reference
 * width, and rounds floats with halves sent away from zero.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIUtil
{

    public static float getReferenceResolutionScale()
    {
        CanvasScaler sc = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
        return (Screen.width / sc.referenceResolution.x);
    }


    public static Rect scaleRect(this Rect rect)
    {
        float scale = getReferenceResolutionScale();
        return new Rect(rect.xMin * scale, rect.yMin * scale, rect.width * scale, rect.height * scale);
    }

    public static UnityEngine.Vector2 getScreenResolution()
    {
        CanvasScaler sc = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
        return sc.referenceResolution;
    }

    public static int roundToInt(this float value)
    {
        int temp = (int)value;
        if (value >= 0)
        {
            return value - (temp) < 0.5 ? temp : temp + 1;
        }
        else
        {
            // For example, -2.5 truncates to -2 and the difference -0.5 gives -3, while -2.4 stays
            // -2.
            return (value - temp) <= -0.5 ? temp - 1 : temp;
        }
    }
}
