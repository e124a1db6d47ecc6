/*
 * Raises the static OnPlanetSwitch event; a subscriber must exist before SwitchThePlanet is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlanetSwitcher : MonoBehaviour
{
    public delegate void PlanetSwitch();
    public static event PlanetSwitch OnPlanetSwitch;

    public void SwitchThePlanet()
    {
        OnPlanetSwitch();
    }

}
