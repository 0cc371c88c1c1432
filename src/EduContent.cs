/*
 * Asset holding an array of themes, creatable from the Education asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EduContent", menuName = "Education/EduContent", order = 1)]
public class EduContent : ScriptableObject
{
    [SerializeField] public EduTheme[] themes;
}
