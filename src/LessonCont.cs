/*
 * Handles one lesson entry in a list: selecting it raises an event with its lesson, unselects
 * every LessonCont under the same parent, then marks this one selected and swaps its two button
 * visuals.
 */
using UnityEngine;
using UnityEngine.Events;

public class LessonCont : MonoBehaviour
{
    public EduLesson lessonCont;
    [SerializeField] public RectTransform selectButton;
    [SerializeField] public RectTransform selectedButton;

    [System.Serializable] public class OnSelectLesson : UnityEvent<EduLesson> { }
    [SerializeField] public OnSelectLesson onSelectLesson;


    public bool active;

    /// <summary>
    /// Siblings are reset first because that loop also resets this entry; active is set true
    /// afterwards.
    /// </summary>
    public void SelectChapter()
    {
        if (lessonCont != null)
        {
            onSelectLesson?.Invoke(lessonCont);

            setAllLessonContActiveStates();
            active = true;
            setActiveState();
        }
    }

    /// <summary>
    /// The search covers active LessonCont objects under the parent at any depth, including this
    /// one.
    /// </summary>
    private void setAllLessonContActiveStates()
    {
        // 부모 오브젝트 내에 있는 모든 LessonCont 스크립트를 찾아서 active 상태를 비활성화
        foreach (var lessonCont in gameObject.transform.parent.GetComponentsInChildren<LessonCont>())
        {
            lessonCont.active = false;
            lessonCont.setActiveState();
        }
    }
    
    private void setActiveState()
    {
        if (selectButton != null && selectedButton != null)
        {
            selectButton.gameObject.SetActive(!active);
            selectedButton.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Shows the selected button without setting active, so the visuals and the flag can disagree
    /// until the next selection.
    /// </summary>
    public void LessonInfoInit()
    {
        if (selectButton != null && selectedButton != null)
        {
            selectButton.gameObject.SetActive(false);
            selectedButton.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// The listener passes this entry's lesson, not the event argument; each call adds another
    /// listener, so LessonSelect repeats.
    /// </summary>
    public void Init(LoadTheme eventTarget)
    {
        if (lessonCont != null)
        {
            onSelectLesson.AddListener(i => { eventTarget.LessonSelect(lessonCont); });
        }
    }
}
