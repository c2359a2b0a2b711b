// Stand-in for the device's vibrator (VibrationManager, a community helper): a plain stand-in for a
// device that has one; it logs each vibration.
using UnityEngine;

public static class VibrationManager
{
    public static bool HasVibrator()
    {
        return true;
    }

    public static void Vibrate(long milliseconds)
    {
        Debug.Log("Vibration: " + milliseconds + " ms");
    }
}
