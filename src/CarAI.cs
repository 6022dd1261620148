using System.Collections.Generic;
using DW;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Drives its car's Rigidbody toward its target and halts on it, so that it can load at a
    /// stop; all halt when the round is over. A police car that touches the car marked as its
    /// target catches it.
    /// </summary>
    public class CarAI : MonoBehaviour
    {
        private const float speed = 3;
        private const float copSpeed = 5;
        private const float arrived = 0.3f;
        public bool isCop;
        public List<GameObject> pointList;
        private GameObject target;
        private GameObject shop;
        private float shopDelay;

        public void ChangeTarget(GameObject obj)
        {
            target = obj;
            shop = null;
        }

        /// <summary>
        /// Wanders: a new random point once the last one is reached or gone.
        /// </summary>
        public void ChangeTarget3()
        {
            if (target == null || distance(target) < arrived)
            {
                ChangeTarget(MathUtil.randomList(pointList));
            }
        }

        /// <summary>
        /// Heads for the stop after the delay; asking again for the same stop changes nothing.
        /// </summary>
        public void GoShop(GameObject stop, float delay)
        {
            if (stop != shop)
            {
                shop = stop;
                shopDelay = delay;
            }
        }

        private float distance(GameObject obj)
        {
            Vector3 d = obj.transform.position - transform.position;
            d.y = 0;
            return d.magnitude;
        }

        private void Update()
        {
            if (shop != null && (shopDelay -= Time.deltaTime) <= 0)
            {
                target = shop;
            }
            Rigidbody body = GetComponent<Rigidbody>();
            if (target == null || distance(target) < arrived || !InitGame.isBeginGame)
            {
                body.velocity = Vector3.zero;
                return;
            }
            Vector3 direction = target.transform.position - transform.position;
            direction.y = 0;
            direction = direction.normalized;
            body.velocity = direction * (isCop ? copSpeed : speed);
            transform.eulerAngles = new Vector3(0, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0);
        }

        private void OnTriggerEnter(Collider other)
        {
            HitAssist head = other.GetComponent<HitAssist>();
            if (!isCop || head == null || !head.rootGameObject.GetComponent<CarController>().isCopTarget ||
                head.rootGameObject.GetComponent<Rigidbody>().isKinematic)
            {
                return;
            }
            HitScript.knockOut(head.rootGameObject);
            InitGame.hasCopCatch = true;
            UIManager.GetInstance().showCatch(head.rootGameObject);
            EventManager.GetInstance.DispatchEvent("ResetCop");
        }
    }
}
