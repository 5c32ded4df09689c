using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the keys, buttons and axes of the bindings in settingsscript.s.S.inputs into the flags
/// and axes that the player, the cars and mainscript read each frame.
/// </summary>
public class inputscript : MonoBehaviour
{
    public static inputscript i;

    // The slots of the binding list; the numbers are the indices that the help texts use.
    public enum IN
    {
        forward = 0, backward = 1, left = 2, right = 3, jump = 4, duck = 5, lookY = 6, lookX = 7,
        lmb = 8, rmb = 9, rotate = 10, run = 11, zoom = 12, point = 13, use = 14, pickup = 15,
        reload = 16, mount = 17, push = 18, inventory = 19, lean = 20, keyLook = 21, glue = 25, sleep = 26,
        hidehud = 27, screenshot360 = 28, camera360 = 29, screenshot3D = 30, console = 31, mouseSteer = 32,
        mousePedal = 33, mmb = 35,
        throttle = 49, brake = 50, steerLeft = 51, steerRight = 52, shift = 53, handbrake = 54, upshift = 55,
        downshift = 56, reverse = 57, neutral = 58, gear1 = 59, gear2 = 60, gear3 = 61, gear4 = 62,
        ignition = 65, lights = 67
    }

    public float forward, backward, left, right, lookX, lookY;
    public bool moving, jump, jumpDown, duck, duckDown, duckUp, run, zoom, point, lean, keyLooking, sleep;
    public bool lmb, lmbDown, rmb, use, useDown, useUp, pickup, pickupDown, push, pushDown;
    public bool reload, reloadDown, reloadUp, mount, mountDown, mountUp, glueDown, glueUp, hidehudDown;
    // Set by a computer that takes the player's keys; the computer clears it when it lets go.
    public bool usingComputer;

    // Driving: with mouseSteer the mouse turns the wheel, with mousePedal it also works the pedals.
    public bool mouseSteer, mousePedal;
    public float steer, throttle, brake;
    public float mouseSteerSens = 0.01f;

    // After Continue in the pause menu the held keys (the mouse click) are ignored until released.
    bool waitRelease;

    void Awake()
    {
        i = this;
    }

    public static List<settingsscript.inputClass> DefaultInputs()
    {
        List<settingsscript.inputClass> l = new List<settingsscript.inputClass>();
        for (int a = 0; a <= (int)IN.lights; a++) l.Add(new settingsscript.inputClass());
        void K(IN _in, KeyCode _key) { l[(int)_in].keys.Add(new settingsscript.keyClass { key = _key }); }
        K(IN.forward, KeyCode.W); K(IN.backward, KeyCode.S); K(IN.left, KeyCode.A); K(IN.right, KeyCode.D);
        K(IN.jump, KeyCode.Space); K(IN.duck, KeyCode.LeftControl);
        l[(int)IN.lookY].keys.Add(new settingsscript.keyClass { inputAxis = "Mouse Y" });
        l[(int)IN.lookX].keys.Add(new settingsscript.keyClass { inputAxis = "Mouse X" });
        K(IN.lmb, KeyCode.Mouse0); K(IN.rmb, KeyCode.Mouse1); K(IN.mmb, KeyCode.Mouse2); K(IN.rotate, KeyCode.Q);
        K(IN.run, KeyCode.LeftShift); K(IN.zoom, KeyCode.Z); K(IN.point, KeyCode.B); K(IN.use, KeyCode.E);
        K(IN.pickup, KeyCode.F); K(IN.reload, KeyCode.R); K(IN.mount, KeyCode.T); K(IN.push, KeyCode.Y);
        K(IN.inventory, KeyCode.Tab); K(IN.lean, KeyCode.LeftAlt); K(IN.keyLook, KeyCode.RightShift);
        K(IN.glue, KeyCode.G); K(IN.sleep, KeyCode.V); K(IN.hidehud, KeyCode.F1); K(IN.screenshot360, KeyCode.F6);
        K(IN.camera360, KeyCode.F7); K(IN.screenshot3D, KeyCode.F8); K(IN.console, KeyCode.F9);
        K(IN.mouseSteer, KeyCode.M); K(IN.mousePedal, KeyCode.P);
        K(IN.throttle, KeyCode.W); K(IN.brake, KeyCode.S); K(IN.steerLeft, KeyCode.A); K(IN.steerRight, KeyCode.D);
        K(IN.shift, KeyCode.LeftShift); K(IN.handbrake, KeyCode.Space); K(IN.upshift, KeyCode.E); K(IN.downshift, KeyCode.Q);
        K(IN.reverse, KeyCode.R); K(IN.neutral, KeyCode.N); K(IN.gear1, KeyCode.Alpha1); K(IN.gear2, KeyCode.Alpha2);
        K(IN.gear3, KeyCode.Alpha3); K(IN.gear4, KeyCode.Alpha4); K(IN.ignition, KeyCode.I); K(IN.lights, KeyCode.L);
        return l;
    }

    settingsscript.inputClass B(IN _in) { return settingsscript.s.S.inputs[(int)_in]; }
    bool H(IN _in) { return !waitRelease && B(_in).Get(); }
    float V(IN _in) { return waitRelease ? 0f : B(_in).GetValue(); }

    public bool GetKeyDown(IN _in) { return !waitRelease && B(_in).GetDown(); }
    public bool GetKeyUp(IN _in) { return !waitRelease && B(_in).GetUp(); }

    public void PressedContinue()
    {
        waitRelease = true;
    }

    void Update()
    {
        if (settingsscript.s == null) return;
        if (waitRelease && !Input.anyKey) waitRelease = false;

        forward = V(IN.forward); backward = V(IN.backward); left = V(IN.left); right = V(IN.right);
        moving = forward != 0f || backward != 0f || left != 0f || right != 0f;
        lookX = V(IN.lookX); lookY = V(IN.lookY);
        jump = H(IN.jump); jumpDown = GetKeyDown(IN.jump);
        duck = H(IN.duck); duckDown = GetKeyDown(IN.duck); duckUp = GetKeyUp(IN.duck);
        run = H(IN.run); zoom = H(IN.zoom); point = H(IN.point); lean = H(IN.lean); keyLooking = H(IN.keyLook); sleep = H(IN.sleep);
        lmb = H(IN.lmb); lmbDown = GetKeyDown(IN.lmb); rmb = H(IN.rmb);
        use = H(IN.use); useDown = GetKeyDown(IN.use); useUp = GetKeyUp(IN.use);
        pickup = H(IN.pickup); pickupDown = GetKeyDown(IN.pickup);
        push = H(IN.push); pushDown = GetKeyDown(IN.push);
        reload = H(IN.reload); reloadDown = GetKeyDown(IN.reload); reloadUp = GetKeyUp(IN.reload);
        mount = H(IN.mount); mountDown = GetKeyDown(IN.mount); mountUp = GetKeyUp(IN.mount);
        glueDown = GetKeyDown(IN.glue); glueUp = GetKeyUp(IN.glue);
        hidehudDown = GetKeyDown(IN.hidehud);

        if (GetKeyDown(IN.mouseSteer)) mouseSteer = !mouseSteer;
        if (GetKeyDown(IN.mousePedal)) mousePedal = !mousePedal;
        // The mouse moves the wheel and the pedals, which stay where they were left.
        if (mouseSteer) steer = Mathf.Clamp(steer + lookX * mouseSteerSens, -1f, 1f);
        else steer = V(IN.steerRight) - V(IN.steerLeft);
        if (mouseSteer && mousePedal)
        {
            float pedal = Mathf.Clamp(throttle - brake + lookY * mouseSteerSens, -1f, 1f);
            throttle = Mathf.Max(pedal, 0f);
            brake = Mathf.Max(-pedal, 0f);
        }
        else
        {
            throttle = V(IN.throttle);
            brake = V(IN.brake);
        }
    }
}
