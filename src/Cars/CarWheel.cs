/*
 * Spins and steers a wheel transform from the car's own movement. InitializeWheel must run after
 * Awake and before either update call, since it sets the spin axis, the steer axis and the arc
 * length per degree that UpdateWheelRotation divides by. UpdateWheelRotation turns the distance
 * moved since the last call into spin, and UpdateWheelTurning overwrites one local Euler component
 * with the steering angle. Both update calls refresh the cached rotation that Rotation returns.
 */
using Base;
using UnityEngine;

namespace Cars
{
    public class CarWheel : BaseBehaviour
    {
        /// <summary>
        /// The getter returns the rotation cached by the last update call, while the setter writes
        /// the transform directly, so a value set here is read back only after the next update.
        /// </summary>
        public Quaternion Rotation
        {
            get { return _lastRotation; }
            set { _transform.localRotation = value; }
        }

        public float Dist;

        private Transform _transform;
        private Vector3 _lastPosition;
        private Quaternion _lastRotation;
        private Vector3 _rotateVector;
        private Axis _steerAxis;
        private float _degreeLength;

        private void Awake()
        {
            _transform = gameObject.transform;
            // Seeding the last position here makes the first update measure distance from the
            // spawn point rather than from the world origin.
            _lastPosition = _transform.position;
        }

        public void InitializeWheel(Axis steerAxis, Axis rotateAxis, float wheelRadius)
        {
            // Arc length of one degree of rim: a radius of 0.5 gives 3.1416 / 360 = 0.00873 per
            // degree.
            _degreeLength = (2f * Mathf.PI * wheelRadius) / 360f;
            _steerAxis = steerAxis;
            _rotateVector = GetAxisVector(rotateAxis);
        }

        public void UpdateWheelRotation(float drivingDirection)
        {
            Dist = Vector3.Distance(_lastPosition, _transform.position);
            
            // Distance is unsigned, so drivingDirection supplies the sign. With radius 0.5 and 0.1
            // travelled, 0.1 / 0.00873 = 11.46 degrees, which is 0.2 radians, the distance divided
            // by the radius.
            var angle = (Dist / _degreeLength) * drivingDirection * Mathf.Deg2Rad;
            _transform.RotateAroundLocal(_rotateVector, angle);
            
            _lastPosition = _transform.position;
            _lastRotation = _transform.localRotation;
        }

        public void UpdateWheelTurning(float turningAngle)
        {
            var horarotate = Vector3.zero;
            // Only the component on the steer axis is replaced, and it is negated for the inverted
            // axes; any other axis value leaves the vector at zero.
            switch (_steerAxis)
            {
                case Axis.x:
                    horarotate = new Vector3(turningAngle, _transform.localEulerAngles.y, _transform.localEulerAngles.z);
                    break;
                case Axis.y:
                    horarotate = new Vector3(_transform.localEulerAngles.x, turningAngle, _transform.localEulerAngles.z);
                    break;
                case Axis.z:
                    horarotate = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, turningAngle);
                    break;
                case Axis.inverted_x:
                    horarotate = new Vector3(-turningAngle, _transform.localEulerAngles.y, _transform.localEulerAngles.z);
                    break;
                case Axis.inverted_y:
                    horarotate = new Vector3(_transform.localEulerAngles.x, -turningAngle, _transform.localEulerAngles.z);
                    break;
                case Axis.inverted_z:
                    horarotate = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, -turningAngle);
                    break;
            }

            _transform.localEulerAngles = ToEulerAngle(horarotate);
            _lastRotation = _transform.localRotation;
        }
    }
}
