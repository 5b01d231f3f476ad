// Stand-in for the AR cube-tracking SDK, not the SDK itself: the three classes that the scripts
// call. The host moves the tracked cube's transform as tracking would.
using System;
using UnityEngine;

/// <summary>
/// The tracked cube.
/// </summary>
public class MergeMultiTarget : MonoBehaviour
{
    public static MergeMultiTarget instance;

    private void Awake()
    {
        instance = this;
    }
}

public class MergeTutorial : MonoBehaviour
{
    public static MergeTutorial ins;

    // Host: how many times the target was reported pointed at.
    public int timesPointed { get; private set; }

    private void Awake()
    {
        ins = this;
    }

    public void TargetPointed()
    {
        timesPointed++;
    }
}

public class TitleScreenManager : MonoBehaviour
{
    public static TitleScreenManager instance;

    public event Action<bool, bool> OnTitleSequenceComplete;

    private void Awake()
    {
        instance = this;
    }

    // Host: ends the title sequence.
    public void CompleteTitleSequence(bool shouldShowTutorial, bool isSwappingView)
    {
        OnTitleSequenceComplete?.Invoke(shouldShowTutorial, isSwappingView);
    }
}
