/*
 * Shows the object's own name on its "New Text" label while editing and hides that label during
 * play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PageHelper : MonoBehaviour
{
    private TextMesh pageNumber;

    private void Awake()
    {
        pageNumber = transform.Find("New Text").gameObject.GetComponent<TextMesh>();

        if (Application.isPlaying)
        {
            pageNumber.gameObject.SetActive(false);
        }
        else
        {
            pageNumber.text = gameObject.name;
        }
    }
}
