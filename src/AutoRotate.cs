using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Spins the carousel car while rotate is set; resetCar stops it at its first angle.
    /// </summary>
    public class AutoRotate : MonoBehaviour
    {
        private const float degreesPerSecond = 60;
        public bool rotate;
        private Vector3 angles;

        private void Awake()
        {
            angles = transform.localEulerAngles;
        }

        private void Update()
        {
            if (rotate)
            {
                transform.localEulerAngles += new Vector3(0, degreesPerSecond * Time.deltaTime, 0);
            }
        }

        public void resetCar()
        {
            rotate = false;
            transform.localEulerAngles = angles;
        }
    }
}
