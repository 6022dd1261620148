using System.Collections.Generic;
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// A bus stop: its waiting passengers are in its PeopleNum.
    /// </summary>
    public class Shop : MonoBehaviour
    {
        private const int waitingPeople = 10;
        /// <summary>
        /// The car colliders now inside the stop's trigger.
        /// </summary>
        public List<GameObject> colliders = new List<GameObject>();
        /// <summary>
        /// Rivals heading for this stop, listed anew each frame.
        /// </summary>
        public List<GameObject> TargetCar = new List<GameObject>();

        private void Awake()
        {
            GetComponent<PeopleNum>().num = waitingPeople;
        }

        private void LateUpdate()
        {
            TargetCar.Clear();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<HitAssist>() != null && !colliders.Contains(other.gameObject))
            {
                colliders.Add(other.gameObject);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            colliders.Remove(other.gameObject);
        }
    }
}
