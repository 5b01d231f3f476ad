/*
 * Tests that drive single behaviours through the stubbed scene: each builds a few GameObjects,
 * sets keys, the camera or the play mode, steps frames with Scene.Step and checks poses, colours,
 * counts or the screen orientation. Poses go through AssertNear, which allows 0.01 of distance,
 * while colours and scales are compared exactly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The smaller behaviours.
public class BehaviourTests : SceneTest
{
    [Fact]
    public void ArrowKeysTurnTheCubeAboutTheWorldsAxes()
    {
        Transform cube = new GameObject("Cube").AddComponent<CubeTurner>().transform;

        Input.Press("left");
        Scene.Step(1);
        Input.Release("left");
        // Holding left for one 1-second frame takes forward from (0,0,1) to (-0.707,0,0.707), a
        // 45° turn to the left about the world y axis.
        AssertNear(new Vector3(-0.707f, 0, 0.707f), cube.forward);

        Input.Press("up");
        Scene.Step(1);
        // The x part stays -0.707 while the 0.707 along z splits into 0.5 up and 0.5 forward, a
        // 45° tilt about the world x axis rather than the cube's own turned axis.
        AssertNear(new Vector3(-0.707f, 0.5f, 0.5f), cube.forward);
    }

    [Fact]
    public void FaceToCameraTurnsTheMatchUprightTowardTheCameraFromEveryFace()
    {
        new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -5);
        Transform cube = new GameObject("Cube").transform;
        Transform toMatch = new GameObject("Match").transform;
        // Setting parent keeps the world pose, so Match sits under the cube with identity rotation
        // until FaceToCamera moves it.
        toMatch.parent = cube;

        // Six fronts times four rolls give all 24 axis-aligned poses of the cube; for each, Match
        // must end facing +z with +y up, within 1°, with the camera on the -z side.
        foreach (Vector3 front in new[] { new Vector3(0, 0, 0), new Vector3(0, 90, 0), new Vector3(0, 180, 0), new Vector3(0, 270, 0), new Vector3(90, 0, 0), new Vector3(-90, 0, 0) })
        {
            foreach (float roll in new[] { 0f, 90f, 180f, 270f })
            {
                // Resetting first makes each case the front rotation followed by the roll, both
                // about world axes.
                cube.localRotation = Quaternion.identity;
                cube.Rotate(front, Space.World);
                cube.Rotate(new Vector3(0, 0, roll), Space.World);
                cube.FaceToCamera(toMatch);
                Assert.True(Vector3.Angle(new Vector3(0, 0, 1), toMatch.forward) < 1 && Vector3.Angle(new Vector3(0, 1, 0), toMatch.up) < 1, $"front {front}, roll {roll}");
            }
        }

        // Tilted so that face 4 is both the front and the upward face: the pair 44 has no case, so
        // the upward face that led before it, 2, gives the rotation of 42.
        cube.localRotation = Quaternion.identity;
        cube.Rotate(new Vector3(0, 40, 0));
        cube.Rotate(new Vector3(-45, 0, 0), Space.World);
        cube.FaceToCamera(toMatch);
        // Expected is parented the same way and given a local 90° about the cube's x axis, so its
        // world forward and up are what Match must show.
        Transform expected = new GameObject("Expected").transform;
        expected.parent = cube;
        expected.localEulerAngles = new Vector3(90, 0, 0);
        AssertNear(expected.forward, toMatch.forward);
        AssertNear(expected.up, toMatch.up);
    }

    [Fact]
    public void FacingBehavioursFollowTheCameraOrTheTrackedCube()
    {
        Transform camera = new GameObject("Camera").AddComponent<Camera>().transform;
        camera.position = new Vector3(0, 0, -4);
        // The 30° roll makes the camera's up differ from world up, so copying the camera's up is
        // really tested.
        camera.Rotate(new Vector3(0, 0, 30));
        Transform follower = new GameObject("Follower").AddComponent<FollowCameraLookAtCamera>().transform;
        Transform cameraLooker = new GameObject("Camera looker").AddComponent<Utilities.LookAtARCamera>().transform;
        cameraLooker.position = new Vector3(0, 0, 4);
        new GameObject("Tracked cube").AddComponent<MergeMultiTarget>().transform.position = new Vector3(3, 0, 4);
        Transform cubeLooker = new GameObject("Cube looker").AddComponent<Utilities.LookAtMultiTarget>().transform;
        cubeLooker.position = new Vector3(0, 0, 4);

        Scene.Step(0.1f);

        AssertNear(camera.forward, follower.forward);
        AssertNear(camera.up, follower.up);
        // Seen from (0,0,4), the camera at (0,0,-4) lies along (0,0,-1) and the tracked cube at
        // (3,0,4) lies along (1,0,0), which are the forwards expected here.
        AssertNear(new Vector3(0, 0, -1), cameraLooker.forward);
        AssertNear(camera.up, cameraLooker.up);
        AssertNear(new Vector3(1, 0, 0), cubeLooker.forward);
    }

    [Fact]
    public void APulsingSpriteRunsItsAlphaUpAndDownAndKeepsItsColour()
    {
        GameObject glow = new GameObject("Glow");
        glow.AddComponent<SpriteRenderer>().color = new Color(0.2f, 0.4f, 0.6f, 1);
        glow.AddComponent<PingPongAnima>();

        Scene.Step(0.25f);
        // After 0.25 s the alpha is 0.25 and the other channels keep their values.
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.25f), glow.GetComponent<SpriteRenderer>().color);
        Scene.Step(1.25f);
        // At Time.time 1.5 the alpha is 0.5: it rose to 1 at time 1 and has come back down by 0.5.
        Assert.Equal(0.5f, glow.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void AScrollerMovesUpAtItsSpeed()
    {
        Scroller scroller = new GameObject("Credits").AddComponent<Scroller>();
        scroller.speed = 4;
        scroller.transform.localPosition = new Vector3(2, 1, 3);

        Scene.Step(0.5f);

        // Speed 4 for 0.5 s lifts local y by 2, from 1 to 3; x and z stay.
        Assert.Equal(new Vector3(2, 3, 3), scroller.transform.localPosition);
    }

    [Fact]
    public void SpriteHelperAppliesItsSettingsInTheEditorAndMirrorsInPlay()
    {
        // isPlaying is set before the tile is built, since the scene checks the mode when a script
        // wakes and again each frame.
        Application.isPlaying = false;
        SpriteRenderer edited = NewTile(out SpriteHelper helper);
        helper.sprite = new Sprite();
        helper.scale = 2;
        Scene.Step(0.1f);
        Assert.Same(helper.sprite, edited.sprite);
        Assert.Equal(new Vector3(2, 2, 2), helper.transform.localScale);
        Assert.Equal(800, edited.sortingOrder);
        Assert.Empty(edited.transform.children);

        Application.isPlaying = true;
        SpriteRenderer played = NewTile(out _);
        played.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Scene.Step(0.1f);
        SpriteRenderer[] copies = played.transform.children.Select(c => c.GetComponent<SpriteRenderer>()).ToArray();
        // In play the eight copies split into four flipped on both axes at grey 0.6 and four
        // flipped on one axis at grey 0.8.
        Assert.Equal(8, copies.Length);
        Assert.Equal(4, copies.Count(c => c.flipX && c.flipY && c.color.Equals(new Color(0.6f, 0.6f, 0.6f))));
        Assert.Equal(4, copies.Count(c => c.flipX != c.flipY && c.color.Equals(new Color(0.8f, 0.8f, 0.8f))));
        Assert.Contains(copies, c => c.transform.localPosition == new Vector3(-20.45f, 20.45f, 0));
    }

    [Fact]
    public void APageLabelShowsThePageNameInTheEditorAndHidesInPlay()
    {
        Application.isPlaying = false;
        // No frame is stepped, so the label gets the page's name as soon as PageHelper is added.
        TextMesh edited = NewLabelledPage("Chapter 3");
        Assert.Equal("Chapter 3", edited.text);
        Assert.True(edited.gameObject.activeSelf);

        Application.isPlaying = true;
        Assert.False(NewLabelledPage("Chapter 4").gameObject.activeSelf);
    }

    [Fact]
    public void TheScreenStaysPortraitUntilTheTitleSequenceCompletes()
    {
        new GameObject("Title").AddComponent<TitleScreenManager>();
        ScreenRotation rotation = new GameObject("Rotation").AddComponent<ScreenRotation>();
        Screen.orientation = ScreenOrientation.AutoRotation;

        // A frame in play mode forces Portrait even though AutoRotation was set.
        Scene.Step(0.1f);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);

        TitleScreenManager.instance.CompleteTitleSequence(true, false);
        Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
        Scene.Step(0.1f);
        // The ScreenRotation is destroyed by the end of that frame and then compares equal to
        // null.
        Assert.True(rotation == null);

        Screen.orientation = ScreenOrientation.Portrait;
        TitleScreenManager.instance.CompleteTitleSequence(true, false);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
    }

    [Fact]
    public void AHoveredTargetGrowsTurnsGreenAndReportsEveryFrame()
    {
        MergeTutorial tutorial = new GameObject("Tutorial").AddComponent<MergeTutorial>();
        GameObject holder = new GameObject("Holder");
        GameObject target = new GameObject("Target");
        target.transform.parent = holder.transform;
        MeshRenderer renderer = target.AddComponent<MeshRenderer>();
        TargetCubeControl control = target.AddComponent<TargetCubeControl>();
        control.defaultColor = new Color(0.3f, 0.3f, 0.3f);

        control.StartHove();
        Scene.Step(0.1f);
        Scene.Step(0.1f);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1.2f), holder.transform.localScale);
        Assert.Equal(Color.green, renderer.material.color);
        // Two hovered frames give two reports, one per frame.
        Assert.Equal(2, tutorial.timesPointed);

        control.StopHove();
        // After StopHove one frame restores the holder's scale and the default colour and adds no
        // report.
        Scene.Step(0.1f);
        Assert.Equal(Vector3.one, holder.transform.localScale);
        Assert.Equal(control.defaultColor, renderer.material.color);
        Assert.Equal(2, tutorial.timesPointed);
    }

    // A tile with its "Sprite" child, as SpriteHelper expects.
    private static SpriteRenderer NewTile(out SpriteHelper helper)
    {
        GameObject tile = new GameObject("Tile");
        GameObject sprite = new GameObject("Sprite");
        sprite.transform.parent = tile.transform;
        SpriteRenderer renderer = sprite.AddComponent<SpriteRenderer>();
        helper = tile.AddComponent<SpriteHelper>();
        return renderer;
    }

    private static TextMesh NewLabelledPage(string name)
    {
        GameObject page = new GameObject(name);
        GameObject label = new GameObject("New Text");
        label.transform.parent = page.transform;
        TextMesh text = label.AddComponent<TextMesh>();
        page.AddComponent<PageHelper>();
        return text;
    }
}
