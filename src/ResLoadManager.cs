using System.Collections.Generic;
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Caches loaded prefabs; getRes hands back a new instance.
    /// </summary>
    public static class ResLoadManager
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static void preLoad(string path)
        {
            if (!prefabs.ContainsKey(path))
            {
                prefabs[path] = Resources.Load<GameObject>(path);
            }
        }

        public static GameObject getRes(string path)
        {
            preLoad(path);
            return Object.Instantiate(prefabs[path]);
        }
    }
}
