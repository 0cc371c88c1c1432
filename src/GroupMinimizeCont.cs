/*
 * Shows or hides a UI group, shows whichever of the minimize or maximize buttons matches the new
 * state and hides the other, then rebuilds the group's layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GroupMinimizeCont : MonoBehaviour
{
    [SerializeField] public RectTransform minimizeParent;
    [SerializeField] public GameObject minimizeButton;
    [SerializeField] public GameObject maximizeButton;

    private List<GameObject> childObjects = new List<GameObject>();

    public void ChangeGroupState(bool state)
    {
        if (minimizeParent != null)
        {
            minimizeParent.gameObject.SetActive(state);
            ChangeButtons(state);

            // Forces the layout to recalculate right away, so the sizes reflect the new active
            // state in this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(minimizeParent);
        }
    }

    private void ChangeButtons(bool state)
    {
        if (minimizeButton != null && maximizeButton != null)
        {
            minimizeButton.SetActive(state);
            maximizeButton.SetActive(!state);
        }
    }

}
