using UnityEngine;

/// <summary>
/// Represents a chapter in an educational theme.  Each chapter contains
/// its own set of lessons as well as meta information like long names
/// and UI prefabs.
/// </summary>
[System.Serializable, CreateAssetMenu(fileName = "EduChapter", menuName = "Education/EduChapter", order = 1)]
public class EduChapter : ScriptableObject
{
    [SerializeField] public string chapterName;
    [SerializeField] public string chapterFullName;
    [SerializeField] public GameObject chapterInfo;
    [SerializeField] public EduLesson[] lessons;
}
