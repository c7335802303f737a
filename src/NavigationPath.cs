/*
 * Holds a path's routes from one city to its destination cities, and whether its arrows run
 * straight.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavigationPath : MonoBehaviour {

    [System.Serializable]
    public class Navigate {
        public Custom.Cities From;
        public List<Custom.Cities> To;
    }

    public List<Navigate> NavigateTo;
    public bool IsArrowsStraight = true;
}
