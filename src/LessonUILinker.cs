/*
 * Points a lesson animation at the canvas that holds its own UI.
 */
using UnityEngine;

public class LessonUILinker : MonoBehaviour
{
    [SerializeField] public Canvas lessonUI;
}
