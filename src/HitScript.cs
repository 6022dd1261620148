using FairyGUI;
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// A car's head. When it runs into another car, the lighter of the two (by mass) is knocked
    /// out; cars of equal mass only bump. Police cars are never knocked out.
    /// </summary>
    public class HitScript : MonoBehaviour
    {
        /// <summary>
        /// Passengers a knocked-out car drops.
        /// </summary>
        private const int dropPeople = 5;
        /// <summary>
        /// Seconds before a knocked-out car is reborn.
        /// </summary>
        private const float rebornDelay = 2;
        /// <summary>
        /// Below this speed a car's head hits nothing.
        /// </summary>
        private const float moving = 0.6f;
        public string skin;
        public float mass = 0.8f;

        private void OnTriggerEnter(Collider other)
        {
            GameObject me = GetComponent<HitAssist>().rootGameObject;
            GameObject car = other.gameObject;
            if (me.GetComponent<Rigidbody>().velocity.magnitude < moving || other.GetComponent<HitAssist>() != null ||
                car.GetComponent<CarController>() == null || car.GetComponent<CarAI>().isCop)
            {
                return;
            }
            float otherMass = car.transform.Find("HeadCollider").GetComponent<HitScript>().mass;
            if (otherMass != mass)
            {
                knockOut(otherMass < mass ? car : me);
            }
        }

        /// <summary>
        /// The car stops, drops passengers, leaves a stop where it stands and is reborn after a
        /// delay. Crashes and police catches both come here.
        /// </summary>
        public static void knockOut(GameObject car)
        {
            Rigidbody body = car.GetComponent<Rigidbody>();
            if (body.isKinematic)
            {
                return;
            }
            body.isKinematic = true;
            body.velocity = Vector3.zero;
            PeopleNum people = car.GetComponent<PeopleNum>();
            people.num = Mathf.Max(0, people.num - dropPeople);
            EventManager.GetInstance.DispatchEvent("RefreshPeople", car.transform.position);
            Timers.inst.Add(rebornDelay, 1, _ => EventManager.GetInstance.DispatchEvent("RebornCar", car));
        }
    }
}
