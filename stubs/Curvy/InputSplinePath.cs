// Stand-in for Curvy's InputSplinePath generator module (the asset-store package is not here): holds the spline it reads; written from the game's callers.
using UnityEngine;

namespace FluffyUnderware.Curvy.Generator.Modules
{
    public class InputSplinePath : MonoBehaviour
    {
        public CurvySpline Spline;
    }
}
