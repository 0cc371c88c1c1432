/*
 * Holds the day and night background transforms, which the scene builder sets.
 */
using UnityEngine;

public class DayLightBackgroundManager : MonoBehaviour
{
    [SerializeField] public Transform dayBackground;
    [SerializeField] public Transform nightBackground;
}
