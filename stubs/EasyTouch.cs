// Stand-in for EasyTouch's virtual joystick (EasyJoystick, MovingJoystick): the host's stick
// command stands for the thumb.
using System;
using UnityEngine;

public class MovingJoystick
{
    public Vector2 joystickAxis;

    /// <summary>The axis' angle from straight up, clockwise positive: (1,0) gives 90, (-1,0) -90.</summary>
    public float Axis2Angle(bool inDegree)
    {
        float radians = (float)Math.Atan2(joystickAxis.x, joystickAxis.y);
        return inDegree ? radians * 180f / (float)Math.PI : radians;
    }
}

public class EasyJoystick : MonoBehaviour
{
    public static event Action<MovingJoystick> On_JoystickMoveStart, On_JoystickMove, On_JoystickMoveEnd;
    bool held;

    /// <summary>MoveStart as the stick leaves the centre, Move each frame it is held off centre,
    /// MoveEnd when let go.</summary>
    void Update()
    {
        var move = new MovingJoystick { joystickAxis = Engine.Stick ?? Vector2.zero };
        if (move.joystickAxis != Vector2.zero)
        {
            if (!held) On_JoystickMoveStart?.Invoke(move);
            held = true;
            On_JoystickMove?.Invoke(move);
        }
        else if (held)
        {
            held = false;
            On_JoystickMoveEnd?.Invoke(move);
        }
    }

    internal static void Reset() => On_JoystickMoveStart = On_JoystickMove = On_JoystickMoveEnd = null;
}
