using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    public class HitAssist : MonoBehaviour
    {
        /// <summary>
        /// The car that this collider belongs to.
        /// </summary>
        public GameObject rootGameObject;

        private void Awake()
        {
            rootGameObject = transform.root.gameObject;
        }
    }
}
