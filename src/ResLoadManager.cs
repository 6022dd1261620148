using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Loads prefabs ahead of use; Resources keeps each loaded prefab, and getRes hands back a new
    /// instance of it.
    /// </summary>
    public static class ResLoadManager
    {
        public static void preLoad(string path)
        {
            Resources.Load(path);
        }

        public static GameObject getRes(string path)
        {
            return Object.Instantiate(Resources.Load<GameObject>(path));
        }
    }
}
