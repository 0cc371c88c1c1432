/*
 * Holds the UI references for showing a lesson: an image object and the TextMeshPro name and body
 * text.
 */
using UnityEngine;
using TMPro;

public class LessonView : MonoBehaviour
{
    [SerializeField] public GameObject lessonImage;

    [SerializeField] public TextMeshProUGUI lessonName;
    [SerializeField] public TextMeshProUGUI lessonBody;
}
