using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the host's part for a story: the camera, the tracked cube moved a little every frame as
/// tracking does, the frames, the arrow keys, and the pages registered as Resources.
/// </summary>
public static class StoryHost
{
    public const float FrameTime = 1f / 30;

    // While false the tracked cube stands still, as when tracking is lost.
    public static bool tracking = true;

    private static Transform trackedCube;
    private static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// A camera a little above the tracked cube, looking down at it by 10 degrees, the tracked
    /// cube with CubeTurner on it, and the "Cube" prefab.
    /// </summary>
    public static Transform SetUpScene()
    {
        GameObject cameraObject = new GameObject("ARCamera");
        cameraObject.AddComponent<Camera>();
        cameraObject.transform.position = new Vector3(0, 0.35f, -2);
        cameraObject.transform.Rotate(new Vector3(10, 0, 0));

        GameObject tracked = new GameObject("MultiTarget");
        tracked.AddComponent<MergeMultiTarget>();
        tracked.AddComponent<CubeTurner>();
        trackedCube = tracked.transform;
        tracking = true;

        Resources.Register("Cube", CubePrefab.Build);
        return trackedCube;
    }

    /// <summary>
    /// Places the page registered as "Pages/name" under the tracked cube as the start page.
    /// </summary>
    public static Page Open(string name)
    {
        GameObject page = UnityEngine.Object.Instantiate((GameObject)Resources.LoadAsync("Pages/" + name).asset);
        page.name = name;
        page.transform.parent = trackedCube;
        page.transform.localRotation = Quaternion.identity;
        Page startPage = page.GetComponent<Page>();
        startPage.start = true;
        return startPage;
    }

    public static void Frame()
    {
        if (tracking)
        {
            trackedCube.localPosition = new Vector3(0.001f * (Time.frameCount % 2), 0, 0);
        }
        Scene.Step(FrameTime);
    }

    public static void Run(float seconds)
    {
        for (float time = 0; time < seconds; time += FrameTime)
        {
            Frame();
        }
    }

    public static Page CurrentPage()
    {
        return trackedCube.GetComponentInChildren<Page>();
    }

    public static Cube CurrentCube()
    {
        return CurrentPage()?.GetComponentInChildren<Cube>();
    }

    /// <summary>
    /// Runs the frames until the current page's cube is unlocked, 20 seconds at most. The start
    /// page counts only once its cube has been locked open.
    /// </summary>
    public static bool WaitForUnlock(bool activated)
    {
        for (float waited = 0; waited < 20; waited += FrameTime)
        {
            Cube cube = CurrentCube();
            activated |= cube != null && cube.lockedOpen;
            if (activated && !cube.lockedOpen)
            {
                return true;
            }
            Frame();
        }
        return false;
    }

    /// <summary>
    /// Holds an arrow key until the page changes or 4 seconds pass.
    /// </summary>
    public static bool Turn(string key)
    {
        Page before = CurrentPage();
        Input.Press(key);
        for (float held = 0; CurrentPage() == before && held < 4; held += FrameTime)
        {
            Frame();
        }
        Input.Release(key);
        return CurrentPage() != before;
    }

    // One clip for each name, so that pages that share a track share its clip.
    public static AudioClip Clip(string name, float seconds)
    {
        if (!clips.ContainsKey(name))
        {
            clips[name] = AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
        }
        return clips[name];
    }

    /// <summary>
    /// A page with its music and its "Frame" child, to be built inside Resources.Register.
    /// </summary>
    public static GameObject NewPage(string name, AudioClip track, AudioClip ambience)
    {
        GameObject page = new GameObject(name);
        page.AddComponent<Page>();
        Music music = page.AddComponent<Music>();
        music.music = track;
        music.ambience = ambience;
        new GameObject("Frame").transform.parent = page.transform;
        return page;
    }

    public static Option AddOption(GameObject page, string text, string linkedPage, Direction preferredDirection, int priority = 1)
    {
        GameObject optionObject = new GameObject(text);
        optionObject.transform.parent = page.transform;
        Option option = optionObject.AddComponent<Option>();
        option.text = text;
        option.linkedPage = linkedPage;
        option.preferredDirection = preferredDirection;
        option.priority = priority;
        return option;
    }
}
