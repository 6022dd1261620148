using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    public class SkinController : MonoBehaviour
    {
        /// <summary>
        /// The name of the car's model child.
        /// </summary>
        public string skin = "Small";
    }
}
