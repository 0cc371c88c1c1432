/*
 * Captures a camera's position, rotation and orthographic size and applies them again later, with
 * useCamera showing whether a view was captured or applied.
 */
using UnityEngine;

public class LessonCameraPos : MonoBehaviour
{
    [SerializeField] public Camera lessonCamera;
    [HideInInspector] public Vector3 lessonCameraPosition;
    [HideInInspector] public Quaternion lessonCameraRotation;
    [HideInInspector] public float lessonCameraOrthoSize;

    [HideInInspector]
    public bool useCamera;
    
    /// <summary>
    /// With no camera assigned, nothing is copied and useCamera keeps its value.
    /// </summary>
    public void GetLessonCameraData()
    {
        if (lessonCamera != null)
        {
            lessonCameraPosition = lessonCamera.transform.position;
            lessonCameraRotation = lessonCamera.transform.rotation;
            lessonCameraOrthoSize = lessonCamera.orthographicSize;
            useCamera = true;
        }
    }


    /// <summary>
    /// Call GetLessonCameraData first, otherwise default values such as position zero and size 0
    /// are applied.
    /// </summary>
    public void SetLessonCameraData()
    {
        if (lessonCamera != null)
        {
            lessonCamera.transform.position = lessonCameraPosition;
            lessonCamera.transform.rotation = lessonCameraRotation;
            lessonCamera.orthographicSize = lessonCameraOrthoSize;
            useCamera = true;
        }
    }

    /// <summary>
    /// Only the flag is cleared, so a later SetLessonCameraData restores the kept pose.
    /// </summary>
    public void FakeClearLessonCameraData()
    {
        useCamera = false;
    }
}
