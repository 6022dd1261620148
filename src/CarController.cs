using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// The player's car heads for the held pointer, seen from the screen's centre, and stops when
    /// it is let go or the round is over. Any car that falls below the map asks to be put back
    /// ("respawn").
    /// </summary>
    public class CarController : MonoBehaviour
    {
        private const float speed = 4;
        private const float mapBottom = -5;
        public bool isCd;
        public bool isMyCar;
        public bool isCopTarget;

        public void setCopTarget(bool value)
        {
            isCopTarget = value;
        }

        private void Update()
        {
            if (transform.position.y < mapBottom)
            {
                EventManager.GetInstance.DispatchEvent("respawn", gameObject);
            }
            if (!isMyCar)
            {
                return;
            }
            Rigidbody body = GetComponent<Rigidbody>();
            if (!Input.GetMouseButton(0) || !InitGame.isBeginGame)
            {
                body.velocity = Vector3.zero;
                return;
            }
            Vector3 direction = new Vector3(Input.mousePosition.x - Screen.width / 2f, 0,
                Input.mousePosition.y - Screen.height / 2f).normalized;
            body.velocity = direction * speed;
            transform.eulerAngles = new Vector3(0, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0);
        }
    }
}
