/*
 * Asset with a theme name, a secondary name and the chapter assets that the theme groups.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "EduTheme", menuName = "Education/EduTheme", order = 1)]
public class EduTheme : ScriptableObject
{
    [SerializeField] public string themeName;
    [SerializeField] public string subName;
    [SerializeField] public EduChapter[] chapters;
}
