/*
 * Shows hover on a target cube: it scales the parent up and tints the child renderer green while
 * hovered. It restores both when hover ends.
 */
using UnityEngine;
public class TargetCubeControl : MonoBehaviour
{
    bool isHovering = false;
    public Color defaultColor;


    public void StartHove()
    {
        this.isHovering = true;
        this.transform.parent.localScale = Vector3.one * 1.2f;
        this.GetComponentInChildren<Renderer>().material.color = Color.green;
    }

    public void StopHove()
    {
        this.isHovering = false;
        this.transform.parent.localScale = Vector3.one * 1.0f;
        this.GetComponentInChildren<Renderer>().material.color = defaultColor;
    }


    // Update is called once per frame
    void Update()
    {

        // TargetPointed is called on every frame that the hover lasts, not once when it starts.
        if (isHovering)
        {
            MergeTutorial.ins.TargetPointed();
        }

    }
}
