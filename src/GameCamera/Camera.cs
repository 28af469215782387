/*
 * Provides an orbit camera that stores a target point, a distance from it and yaw, pitch and roll
 * angles. Whenever one of these or a projection setting changes, through a property or a helper
 * method, it rebuilds the view and projection matrices, so readers only ever need viewMatrix and
 * projectionMatrix. The starting angles and distance are kept so they can be restored later.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameCamera
{
    class Camera
    {
        /// <summary>
        /// Camera's world transform, whose Right, Up and Forward vectors moveCamera uses as its
        /// axes.
        /// </summary>
        protected Matrix _cameraPositionMatrix;

        protected Vector3 _lookAt;
        protected float _distance, _roll, _yaw, _pitch;
        protected float _aspectRatio;
        protected float _scale;
        protected float _fov;
        protected float _nPlane, _fPlane;

        /// <summary>
        /// Starting values restored by resetYawPitchRollDistance; lookAt has no saved copy and is
        /// not reset.
        /// </summary>
        protected float _Rdistance, _Rroll, _Ryaw, _Rpitch;

        public Matrix viewMatrix
        {
            get;
            internal set;
        }
        public Matrix projectionMatrix
        {
            get;
            internal set;
        }

        public Camera(Vector3 lookAt, float distance,
                      float yaw, float pitch, float roll,
                      float aspectRatio, float scale,
                      float FOVRad, float nPlane, float fPlane)
        {
            _roll = roll;
            _yaw = yaw;
            _pitch = pitch;

            _distance = distance;
            _lookAt = lookAt;

            _aspectRatio = aspectRatio;

            _scale = scale;

            _fov = FOVRad;
            _nPlane = nPlane;
            _fPlane = fPlane;

            _Rroll = roll;
            _Ryaw = yaw;
            _Rpitch = pitch;
            _Rdistance = distance;

            // Builds the matrices immediately so they are valid before any setter is called.
            updateMatrices();
        }

        public Vector3 lookAt
        {
            get { return _lookAt; }
            set
            {
                _lookAt = value;
                updateMatrices();
            }
        }
        public float distance
        {
            get { return _distance; }
            set
            {
                _distance = value;
                updateMatrices();
            }
        }

        public float roll
        {
            get { return _roll; }
            set
            {
                _roll = value;
                updateMatrices();
            }
        }
        public float yaw
        {
            get { return _yaw; }
            set
            {
                _yaw = value;
                updateMatrices();
            }
        }
        public float pitch
        {
            get { return _pitch; }
            set
            {
                _pitch = value;
                updateMatrices();
            }
        }

        public float aspectRatio
        {
            get { return _aspectRatio; }
            set
            {
                _aspectRatio = value;
                updateMatrices();
            }
        }
        public float fov
        {
            get { return _fov; }
            set
            {
                _fov = value;
                updateMatrices();
            }
        }
        public float nPlane
        {
            get { return _nPlane; }
            set
            {
                _nPlane = value;
                updateMatrices();
            }
        }
        public float fPlane
        {
            get { return _fPlane; }
            set
            {
                _fPlane = value;
                updateMatrices();
            }
        }

        /// <summary>
        /// Unlike the other setters this only stores the value and leaves the matrices unchanged.
        /// </summary>
        public float Scale
        {
            get { return _scale; }
            set
            {
                _scale = value;
            }
        }

        /// <summary>
        /// Subtracts the offsets in radians, so a positive offsetX lowers yaw and a positive
        /// offsetY lowers pitch while the target stays fixed.
        /// </summary>
        public void rotateAroundlookAt(float offsetX,float offsetY)
        {
            _yaw -= offsetX;
            _pitch -= offsetY;
            updateMatrices();
        }

        /// <summary>
        /// Moves only the target, along the camera's own axes and opposite to each offset's sign;
        /// distance and angles are kept, so the camera moves with the target.
        /// </summary>
        public void moveCamera(float offsetX,float offsetY,float offsetZ)
        {
            Vector3 right = _cameraPositionMatrix.Right;
            Vector3 up = _cameraPositionMatrix.Up;
            Vector3 forward = _cameraPositionMatrix.Forward;

            _lookAt -= offsetX * right;
            _lookAt -= offsetY * up;
            _lookAt -= offsetZ * forward;

            updateMatrices();
        }

        public void rollCamera(float offset)
        {
            _roll -= offset;
            updateMatrices();
        }

        /// <summary>
        /// A positive value shortens the distance, bringing the camera closer to lookAt; the result
        /// is not limited.
        /// </summary>
        public void zoom(float distance)
        {
            _distance -= distance;
            updateMatrices();
        }

        public void resetYawPitchRollDistance()
        {
            _yaw = _Ryaw;
            _roll = _Rroll;
            _pitch = _Rpitch;
            _distance = _Rdistance;

            updateMatrices();
        }

        protected void updateMatrices()
        {
            // Applied left to right on XNA row vectors: roll about the camera's own axis, step
            // back along +Z by the distance, swing by yaw and pitch, then move to the target. With
            // all angles 0, distance 10 and lookAt at the origin, the camera sits at (0, 0, 10)
            // looking down -Z at the origin.
            Matrix r = Matrix.CreateRotationZ(roll);
            Matrix t = Matrix.CreateTranslation(0, 0, _distance);
            t = Matrix.Multiply(t, Matrix.CreateFromYawPitchRoll(_yaw, _pitch, 0));
            t = Matrix.Multiply(t, Matrix.CreateTranslation(_lookAt));
            _cameraPositionMatrix = Matrix.Multiply(r, t);
            viewMatrix = Matrix.Invert(_cameraPositionMatrix);

            // Throws when fov is outside (0, pi), a plane distance is not positive or nPlane is
            // not below fPlane, so any setter that calls this can throw.
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(_fov, _aspectRatio, _nPlane, _fPlane);
        }
    }
}
