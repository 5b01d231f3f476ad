using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Reading the story, the order and placement of options, the cube's animation, and the rules that
// unlock a page's options.
public class StoryTests : SceneTest
{
    [Fact]
    public void ReadingTheStoryTurnsToThePageOnTheChosenSide()
    {
        StoryHost.SetUpScene();
        Resources.Register("Audio/A", StoryHost.Clip("A narration", 5));
        Resources.Register("Pages/A", () =>
        {
            GameObject page = StoryHost.NewPage("A", null, null);
            page.GetComponent<Page>().optionDelay = 1;
            StoryHost.AddOption(page, "Go left", "B", Direction.Left);
            StoryHost.AddOption(page, "Go up", "C", Direction.Up);
            return page;
        });
        Resources.Register("Pages/B", () =>
        {
            GameObject page = StoryHost.NewPage("B", null, null);
            StoryHost.AddOption(page, "Back", "A", Direction.Right);
            return page;
        });
        Resources.Register("Pages/C", () => StoryHost.NewPage("C", null, null));
        Page start = StoryHost.Open("A");

        // Both pages are loaded after 2 s; the narration keeps the options locked until 5 - 2 + 1 s.
        StoryHost.Run(3.5f);
        Cube cube = StoryHost.CurrentCube();
        Assert.True(cube.lockedOpen);
        Assert.True(start.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("A", new Savable("currentPage", string.Empty).GetString());
        Assert.True(StoryHost.WaitForUnlock(true));
        Assert.InRange(Time.time, 4, 4.2f);
        Assert.Equal("Go left", cube.leftText.text);
        Assert.Equal("Go up", cube.upText.text);
        Assert.True(cube.leftArrow.activeSelf && cube.upArrow.activeSelf && !cube.rightArrow.activeSelf);

        Assert.True(StoryHost.Turn("left"));
        Page chosen = StoryHost.CurrentPage();
        Assert.Equal("B", chosen.name);
        Assert.True(chosen.gameObject.activeInHierarchy);
        Assert.True(Vector3.Angle(Camera.main.transform.forward, chosen.transform.forward) < 20);
        StoryHost.Frame();
        Assert.True(start == null);
        Assert.DoesNotContain(Scene.objects, o => o.name == "C");
        Assert.Equal("B", new Savable("currentPage", string.Empty).GetString());

        Assert.True(StoryHost.WaitForUnlock(true));
        Cube chosenCube = StoryHost.CurrentCube();
        Assert.True(chosenCube.rightArrow.activeSelf);
        StoryHost.tracking = false;
        StoryHost.Run(1.9f);
        Assert.False(chosenCube.lockedOpen);
        StoryHost.Run(0.3f);
        Assert.True(chosenCube.lockedOpen);
        Assert.False(chosenCube.rightArrow.activeSelf);
    }

    [Fact]
    public void OptionsTakeTheirSidesByPriorityAndPreference()
    {
        StoryHost.SetUpScene();
        Resources.Register("Pages/A", () =>
        {
            GameObject page = StoryHost.NewPage("A", null, null);
            StoryHost.AddOption(page, "a", "A", Direction.Up, 1);
            StoryHost.AddOption(page, "b", "A", Direction.Up, 3);
            StoryHost.AddOption(page, "c", "A", Direction.Right, 2);
            StoryHost.AddOption(page, "d", "A", Direction.Right, 1);
            StoryHost.AddOption(page, "e", "A", Direction.Left, 0);
            return page;
        });
        Page page = StoryHost.Open("A");
        Assert.True(StoryHost.WaitForUnlock(false));
        Assert.InRange(Time.time, 4, 4.6f);

        // b and c take their sides first, e finds its side free, a is left over and takes the
        // first free side, and d finds none.
        Cube cube = StoryHost.CurrentCube();
        Assert.Equal(new[] { "b", "a", "e", "c" }, new[] { cube.upText.text, cube.downText.text, cube.leftText.text, cube.rightText.text });
        Assert.False(page.transform.Find("d").GetComponent<Option>().unlocked);
    }

    [Fact]
    public void TheStartPageTurnsItsMostSeenFaceToTheCamera()
    {
        Transform tracked = StoryHost.SetUpScene();
        Resources.Register("Pages/A", () => StoryHost.NewPage("A", null, null));
        foreach (Vector3 turn in new[] { new Vector3(0, 180, 0), new Vector3(0, 90, 0), new Vector3(0, -90, 0), new Vector3(90, 0, 0), new Vector3(-90, 0, 0) })
        {
            tracked.localRotation = Quaternion.identity;
            tracked.Rotate(turn);
            Page page = StoryHost.Open("A");
            StoryHost.Run(0.2f);
            Assert.True(Vector3.Angle(Camera.main.transform.forward, page.transform.forward) < 45, "turned by " + turn);
            Object.Destroy(page.gameObject);
            StoryHost.Frame();
        }
    }

    // The options unlock once the page is tracked, faced at over 0 and up to 30 degrees, and its
    // narration is over unless it may be skipped.
    [Theory]
    [InlineData("untracked", false)]
    [InlineData("head-on", false)]
    [InlineData("turned away", false)]
    [InlineData("during the narration", false)]
    [InlineData("skipping the narration", true)]
    public void OptionsUnlockOnlyWhenEveryConditionHolds(string condition, bool unlocks)
    {
        Transform tracked = StoryHost.SetUpScene();
        Resources.Register("Audio/A", condition.Contains("narration") ? StoryHost.Clip("Long narration", 20) : StoryHost.Clip("Short narration", 0.5f));
        Resources.Register("Pages/A", () =>
        {
            GameObject page = StoryHost.NewPage("A", null, null);
            page.GetComponent<Page>().allowSkipNarration = condition == "skipping the narration";
            return page;
        });
        StoryHost.tracking = condition != "untracked";
        if (condition == "head-on")
        {
            Camera.main.transform.rotation = Quaternion.identity;
            Camera.main.transform.position = new Vector3(0, 0, -2);
        }
        if (condition == "turned away")
        {
            tracked.Rotate(new Vector3(0, 35, 0));
        }
        StoryHost.Open("A");

        StoryHost.Run(4);
        Assert.Equal(unlocks, !StoryHost.CurrentCube().lockedOpen);
    }

    [Fact]
    public void TheCubeOpensWithTheViewingAngleAndMovesItsArrowsOnUnlock()
    {
        new GameObject("Camera").AddComponent<Camera>();
        Resources.Register("Cube", CubePrefab.Build);
        Cube cube = Object.Instantiate((GameObject)Resources.LoadAsync("Cube").asset).GetComponent<Cube>();
        Animator iris = cube.cubeIrisController.GetComponent<Animator>();
        AnimController leftFlap = cube.leftFlap.GetComponent<AnimController>();

        // Locked open it keeps opening, with the flaps closed.
        cube.lockedOpen = true;
        Scene.Step(0.25f);
        Scene.Step(0.25f);
        Assert.Equal(0.5f, cube.openAmount, 3);
        Assert.Equal(0.5f, leftFlap.value);

        // On unlock the side arrows move by their texts' widths: 20 units a letter at font size 40.
        cube.leftText.text = "Go";
        cube.rightText.text = "Turn back";
        cube.lockedOpen = false;
        Scene.Step(0.1f);
        Assert.Equal((2 * 20 * 0.1f * 0.91f + 5) * 0.0087f, cube.leftArrow.transform.localPosition.y, 4);
        Assert.Equal((9 * 20 * 0.1f * 0.91f + 5) * 0.0087f, cube.rightArrow.transform.localPosition.y, 4);

        // Fully open under 22.5 degrees, half open at 45, closed past 67.5; the black fade is the
        // inverse, and the iris animation plays at the open amount.
        foreach ((float yaw, float open) in new[] { (20f, 1f), (25f, 0.5f), (30f, 0f) })
        {
            cube.transform.Rotate(new Vector3(0, yaw, 0));
            Scene.Step(0.1f);
            Scene.Step(0.1f);
            Assert.Equal(open, cube.openAmount, 3);
            Assert.Equal(1 - open, cube.blackFade.color.a, 3);
            Assert.Equal("CubeIris", iris.stateName);
            Assert.Equal(open, iris.normalizedTime, 3);
        }

        // The flaps stay closed while the option animation runs, then open toward the face in view.
        Assert.Equal(0.5f, leftFlap.value);
        cube.transform.Rotate(new Vector3(0, -150, 0));
        for (int i = 0; i < 30; i++)
        {
            Scene.Step(0.1f);
        }
        Assert.InRange(leftFlap.value, 0, 0.4f);
    }
}
