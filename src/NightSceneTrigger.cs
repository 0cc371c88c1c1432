using UnityEngine;

//Marks a lesson animation that plays at night
public class NightSceneTrigger : MonoBehaviour
{
}
