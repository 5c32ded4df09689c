/*
 * Each frame, Update reads every binding through the helpers B, H and V and through GetKeyDown and
 * GetKeyUp, which index settingsscript.s.S.inputs by an IN value, and stores the results in public
 * fields. DefaultInputs builds a list in the shape those helpers expect: one entry per index from
 * 0 to lights. The inputs list must therefore hold at least that many entries, or B throws. The
 * waitRelease flag, set by PressedContinue, masks every helper until nothing is held. The
 * mouse-steer and mouse-pedal modes are toggled by keys, and in them steer and the pedals build up
 * across frames rather than being read fresh.
 */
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
        /// <summary>
        /// Indices 24, 34, 36 to 48, 63, 64 and 66 have no name. DefaultInputs still creates
        /// entries for them but adds no keys. Changing a number changes which list entry that
        /// action reads.
        /// </summary>
        forward = 0, backward = 1, left = 2, right = 3, jump = 4, duck = 5, lookY = 6, lookX = 7,
        lmb = 8, rmb = 9, rotate = 10, run = 11, zoom = 12, point = 13, use = 14, pickup = 15,
        reload = 16, mount = 17, push = 18, inventory = 19, lean = 20, keyLook = 21, camView = 22, piss = 23, glue = 25, sleep = 26,
        hidehud = 27, screenshot360 = 28, camera360 = 29, screenshot3D = 30, console = 31, mouseSteer = 32,
        mousePedal = 33, mmb = 35,
        throttle = 49, brake = 50, steerLeft = 51, steerRight = 52, shift = 53, handbrake = 54, upshift = 55,
        downshift = 56, reverse = 57, neutral = 58, gear1 = 59, gear2 = 60, gear3 = 61, gear4 = 62,
        ignition = 65, lights = 67
    }

    public float forward, backward, left, right, lookX, lookY;
    public bool moving, jump, jumpDown, duck, duckDown, duckUp, run, zoom, point, lean, keyLooking, sleep;
    public bool lmb, lmbDown, rmb, mmb, piss, use, useDown, useUp, pickup, pickupDown, push, pushDown;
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
        // The loop runs to 67 inclusive, giving 68 entries, so every IN value is a valid index.
        for (int a = 0; a <= (int)IN.lights; a++)
        {
            l.Add(new settingsscript.inputClass());
        }
        K(l, IN.forward, KeyCode.W);
        K(l, IN.backward, KeyCode.S);
        K(l, IN.left, KeyCode.A);
        K(l, IN.right, KeyCode.D);
        K(l, IN.jump, KeyCode.Space);
        K(l, IN.duck, KeyCode.LeftControl);
        // The look slots name Unity input-manager axes as strings instead of binding a KeyCode.
        l[(int)IN.lookY].keys.Add(new settingsscript.keyClass { inputAxis = "Mouse Y" });
        l[(int)IN.lookX].keys.Add(new settingsscript.keyClass { inputAxis = "Mouse X" });
        K(l, IN.lmb, KeyCode.Mouse0);
        K(l, IN.rmb, KeyCode.Mouse1);
        K(l, IN.mmb, KeyCode.Mouse2);
        K(l, IN.rotate, KeyCode.Q);
        K(l, IN.run, KeyCode.LeftShift);
        K(l, IN.zoom, KeyCode.Z);
        K(l, IN.point, KeyCode.B);
        K(l, IN.use, KeyCode.E);
        K(l, IN.pickup, KeyCode.F);
        K(l, IN.reload, KeyCode.R);
        K(l, IN.mount, KeyCode.T);
        K(l, IN.push, KeyCode.Y);
        K(l, IN.inventory, KeyCode.Tab);
        K(l, IN.lean, KeyCode.LeftAlt);
        K(l, IN.keyLook, KeyCode.RightShift);
        K(l, IN.camView, KeyCode.F5);
        K(l, IN.piss, KeyCode.K);
        K(l, IN.glue, KeyCode.G);
        K(l, IN.sleep, KeyCode.V);
        K(l, IN.hidehud, KeyCode.F1);
        K(l, IN.screenshot360, KeyCode.F6);
        K(l, IN.camera360, KeyCode.F7);
        K(l, IN.screenshot3D, KeyCode.F8);
        K(l, IN.console, KeyCode.F9);
        K(l, IN.mouseSteer, KeyCode.M);
        K(l, IN.mousePedal, KeyCode.P);
        // The driving slots reuse the walking keys (W, S, A, D, LeftShift, Space, R, Q), so one
        // press counts for both slots.
        K(l, IN.throttle, KeyCode.W);
        K(l, IN.brake, KeyCode.S);
        K(l, IN.steerLeft, KeyCode.A);
        K(l, IN.steerRight, KeyCode.D);
        K(l, IN.shift, KeyCode.LeftShift);
        K(l, IN.handbrake, KeyCode.Space);
        K(l, IN.upshift, KeyCode.C);
        K(l, IN.downshift, KeyCode.Q);
        K(l, IN.reverse, KeyCode.R);
        K(l, IN.neutral, KeyCode.N);
        K(l, IN.gear1, KeyCode.Alpha1);
        K(l, IN.gear2, KeyCode.Alpha2);
        K(l, IN.gear3, KeyCode.Alpha3);
        K(l, IN.gear4, KeyCode.Alpha4);
        K(l, IN.ignition, KeyCode.I);
        K(l, IN.lights, KeyCode.L);
        return l;
    }

    static void K(List<settingsscript.inputClass> _l, IN _in, KeyCode _key)
    {
        _l[(int)_in].keys.Add(new settingsscript.keyClass { key = _key });
    }

    /// <summary>
    /// B indexes the live settings list, so a binding changed there takes effect on the next read.
    /// </summary>
    settingsscript.inputClass B(IN _in)
    {
        return settingsscript.s.S.inputs[(int)_in];
    }

    /// <summary>
    /// While waitRelease is set, H, V, GetKeyDown and GetKeyUp report nothing pressed and a value
    /// of 0.
    /// </summary>
    bool H(IN _in)
    {
        return !waitRelease && B(_in).Get();
    }

    float V(IN _in)
    {
        return waitRelease ? 0f : B(_in).GetValue();
    }

    public bool GetKeyDown(IN _in)
    {
        return !waitRelease && B(_in).GetDown();
    }

    public bool GetKeyUp(IN _in)
    {
        return !waitRelease && B(_in).GetUp();
    }

    public void PressedContinue()
    {
        waitRelease = true;
    }

    void Update()
    {
        if (settingsscript.s == null)
        {
            return;
        }
        // This check runs before the reads, so the first frame with nothing held already reads
        // input normally. Input.anyKey includes mouse buttons, so the click that pressed Continue
        // is ignored until it is released.
        if (waitRelease && !Input.anyKey)
        {
            waitRelease = false;
        }

        forward = V(IN.forward);
        backward = V(IN.backward);
        left = V(IN.left);
        right = V(IN.right);
        // Any nonzero value counts, including negative axis values.
        moving = forward != 0f || backward != 0f || left != 0f || right != 0f;
        lookX = V(IN.lookX);
        lookY = V(IN.lookY);
        jump = H(IN.jump);
        jumpDown = GetKeyDown(IN.jump);
        duck = H(IN.duck);
        duckDown = GetKeyDown(IN.duck);
        duckUp = GetKeyUp(IN.duck);
        run = H(IN.run);
        zoom = H(IN.zoom);
        point = H(IN.point);
        lean = H(IN.lean);
        keyLooking = H(IN.keyLook);
        sleep = H(IN.sleep);
        lmb = H(IN.lmb);
        lmbDown = GetKeyDown(IN.lmb);
        rmb = H(IN.rmb);
        mmb = H(IN.mmb);
        piss = H(IN.piss);
        use = H(IN.use);
        useDown = GetKeyDown(IN.use);
        useUp = GetKeyUp(IN.use);
        pickup = H(IN.pickup);
        pickupDown = GetKeyDown(IN.pickup);
        push = H(IN.push);
        pushDown = GetKeyDown(IN.push);
        reload = H(IN.reload);
        reloadDown = GetKeyDown(IN.reload);
        reloadUp = GetKeyUp(IN.reload);
        mount = H(IN.mount);
        mountDown = GetKeyDown(IN.mount);
        mountUp = GetKeyUp(IN.mount);
        glueDown = GetKeyDown(IN.glue);
        glueUp = GetKeyUp(IN.glue);
        hidehudDown = GetKeyDown(IN.hidehud);

        // The mode toggles only on the frame of the press, so holding the key flips it once.
        if (GetKeyDown(IN.mouseSteer))
        {
            mouseSteer = !mouseSteer;
        }
        if (GetKeyDown(IN.mousePedal))
        {
            mousePedal = !mousePedal;
        }
        // The mouse moves the wheel and the pedals, which stay where they were left.
        if (mouseSteer)
        {
            // Example: lookX 30 with sensitivity 0.01 adds 0.3 per frame; starting from 0.9, the
            // result clamps at 1.
            steer = Mathf.Clamp(steer + lookX * mouseSteerSens, -1f, 1f);
        }
        else
        {
            // Holding both steering keys gives 0.
            steer = V(IN.steerRight) - V(IN.steerLeft);
        }
        if (mouseSteer && mousePedal)
        {
            // Throttle and brake are folded into one value from -1 to 1, moved by lookY, and then
            // split so that at most one of them is nonzero. Example: throttle 0.3, brake 0 and
            // lookY -50 give 0.3 - 0.5 = -0.2, so throttle becomes 0 and brake 0.2.
            float pedal = Mathf.Clamp(throttle - brake + lookY * mouseSteerSens, -1f, 1f);
            throttle = Mathf.Max(pedal, 0f);
            brake = Mathf.Max(-pedal, 0f);
        }
        else
        {
            // With mousePedal on but mouseSteer off, the pedals come from the keys.
            throttle = V(IN.throttle);
            brake = V(IN.brake);
        }
    }
}
