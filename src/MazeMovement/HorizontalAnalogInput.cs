/*
 * Smooths tilt input from the device accelerometer, measured against a calibrated rest reading,
 * into Value in the range -1 to 1.
 */
using UnityEngine;

namespace MazeMovement
{
    public class HorizontalAnalogInput : MonoBehaviour
    {
        public bool useAccelerationInEditor;

        private static Vector3 accelerationOffset = Vector3.zero;

        private float sensitivity = 2;
        private float easing = 3.4f;

        public float Value { get; private set; }

        private void Update()
        {
            if (Time.timeScale <= 0)
            {
                return;
            }

            Vector2 input = GetInput();

            // Example: a tilt x of 0.25 gives a target of 0.5, and each frame Value closes
            // deltaTime times 3.4 of the remaining gap.
            Value = Mathf.Lerp(Value, Mathf.Clamp(input.x * sensitivity, -1f, 1f), Time.deltaTime * easing);
        }

        public static void Calibrate()
        {
            // The offset is static, so one calibration applies to every instance.
            accelerationOffset = Input.acceleration;
        }

        public static Vector2 GetInput()
        {
            return Input.acceleration - accelerationOffset;
        }

        private void Start()
        {
            if (useAccelerationInEditor)
                Debug.Log("WARNING ACCELERATION IN EDITOR ACTIVATED!");
        }
    }
}
