/*
 * Reads the device's unique identifier and the app's package identifier from Unity for callers
 * that report them.
 */
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    public static class AndroidManager
    {
        public static string GetImei()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public static string GetPackageName()
        {
            return Application.identifier;
        }
    }
}
