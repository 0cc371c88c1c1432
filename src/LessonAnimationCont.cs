/*
 * Holds two PlayableDirector references: a lesson timeline and a scene timeline.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class LessonAnimationCont : MonoBehaviour
{
    [SerializeField] public PlayableDirector timeline;
    [SerializeField] public PlayableDirector sceneTimeline;
}
