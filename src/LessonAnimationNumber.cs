/*
 * Sends its stored number to listeners of a serializable integer event whenever LessonLoadEvent is
 * called.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LessonAnimationNumber : MonoBehaviour
{
    public int number;
    [SerializeField] public Text lessonNumberText;

    [System.Serializable] public class LessonAnimNumEvent : UnityEvent<int> { }
    [SerializeField] private LessonAnimNumEvent lessonAnimNumSend;
    
    
    public void LessonLoadEvent()
    {
        // The null-conditional skips the call if no event instance exists.
        lessonAnimNumSend?.Invoke(number);
    }
}
