/*
 * Invokes its event with the assigned chapter when SelectChapter is called, and does nothing if no
 * chapter is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChapterCont : MonoBehaviour
{
    public EduChapter chapterCont;
    [SerializeField] public OnSelectChapter onSelectChapter;

    [System.Serializable] public class OnSelectChapter : UnityEvent<EduChapter> { }
    public void SelectChapter()
    {
        if (chapterCont != null)
            onSelectChapter?.Invoke(chapterCont);
    }
}
