// Stand-in for Curvy's SplineController (the asset-store package is not here): holds its transform at a fraction along a spline; written from the game's callers.
using UnityEngine;

namespace FluffyUnderware.Curvy.Controllers
{
    public class SplineController : MonoBehaviour
    {
        public CurvySpline Spline;
        public OrientationAxisEnum OrientationAxis;

        private float initialPosition;

        // Setting places the transform at once: the menu shows its hidden tractor only once it has moved.
        public float InitialPosition
        {
            get { return initialPosition; }
            set
            {
                initialPosition = value;
                Place();
            }
        }

        void Update() => Place();

        private void Place()
        {
            if (Spline == null)
                return;
            Vector3 position, direction;
            Spline.Evaluate(initialPosition, out position, out direction);
            transform.position = position;
            if (direction != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(OrientationAxis == OrientationAxisEnum.Forward ? direction : -direction);
        }
    }
}
