// Device stand-in for the vibration plugin: prints each vibration.
using UnityEngine;

public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        Engine.Print("[vibrate] " + milliseconds + " ms");
    }
}
