/*
 * Plays one lesson animation at a time. InitPlayback first stops both directors of the animation
 * it held, then keeps the new one and plays its timeline and scene timeline. ClearInit stops the
 * held animation and forgets it, and with nothing held it does nothing. Passing null to
 * InitPlayback only stops the previous animation.
 */
using UnityEngine;

public class PlayAnimationCont : MonoBehaviour
{
    private LessonAnimationCont _lessonAnimationCont;

    public void InitPlayback(LessonAnimationCont lessonAnimationCont, int? lessonAnimationNumber)
    {
        ClearInit();
        _lessonAnimationCont = lessonAnimationCont;
        if (_lessonAnimationCont != null)
        {
            if (_lessonAnimationCont.timeline != null)
            {
                _lessonAnimationCont.timeline.Play();
            }
            if (_lessonAnimationCont.sceneTimeline != null)
            {
                _lessonAnimationCont.sceneTimeline.Play();
            }
        }
    }

    public void ClearInit()
    {
        if (_lessonAnimationCont != null)
        {
            if (_lessonAnimationCont.timeline != null)
            {
                _lessonAnimationCont.timeline.Stop();
            }
            if (_lessonAnimationCont.sceneTimeline != null)
            {
                _lessonAnimationCont.sceneTimeline.Stop();
            }
        }
        _lessonAnimationCont = null;
    }
}
