using UnityEngine;

/// <summary>
/// Stores all themes for a training program.  Each EduTheme
/// groups the chapters contained within it.  This class is a
/// ScriptableObject and can be created via the Unity asset menu
/// under Education/EduLibrary.
/// </summary>
[System.Serializable, CreateAssetMenu(fileName = "EduLibrary", menuName = "Education/EduLibrary", order = 1)]
public class EduLibrary : ScriptableObject
{
    [SerializeField] public EduTheme[] themes;
}
