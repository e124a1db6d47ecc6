using UnityEngine;

public class RotatePlanetClouds : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // An amount of 1 on z is one full turn, repeated at speed 0.2 for as long as the object
        // lives.
        iTween.RotateBy(gameObject, iTween.Hash("amount", new Vector3(0, 0, 1), "speed", 0.2, "looptype", iTween.LoopType.loop));
    }
}
