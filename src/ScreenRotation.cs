/*
 * Keeps the screen in portrait until the title sequence completes, then allows auto-rotation,
 * unsubscribes and destroys its own object.
 */
using UnityEngine;

public class ScreenRotation : MonoBehaviour
{
    void Start()
    {
        Screen.orientation = ScreenOrientation.Portrait;

        TitleScreenManager.instance.OnTitleSequenceComplete += EnableScrenRotate;
    }

    private void EnableScrenRotate(bool shouldShowTutorial, bool isSwappingView)
    {
        Screen.orientation = ScreenOrientation.AutoRotation;

        TitleScreenManager.instance.OnTitleSequenceComplete -= EnableScrenRotate;

        Destroy(gameObject);
    }
}
