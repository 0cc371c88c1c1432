/*
 * Lesson asset holding a title, an image prefab, body text and a list of animation prefabs,
 * created from the Education asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "EduLesson", menuName = "Education/EduLesson", order = 1)]
public class EduLesson : ScriptableObject
{
    [TextArea(3, 10)] public string lessonName;
    [SerializeField] public GameObject lessonImage;
    [TextArea(3, 10)] public string lessonText;
    [SerializeField] public List<GameObject> AnimationPrefabs = new List<GameObject>();
}
