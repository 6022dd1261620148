using System.Collections.Generic;
using UnityEngine;

namespace DW
{
    public static class MathUtil
    {
        /// <summary>
        /// A random element, removed from the list.
        /// </summary>
        public static T randomRemove<T>(List<T> list)
        {
            T item = randomList(list);
            list.Remove(item);
            return item;
        }

        /// <summary>
        /// A random element; the list stays as it is.
        /// </summary>
        public static T randomList<T>(List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }
    }
}
