/*
 * Tests the story's variable features against saved values: OptionIf conditions that keep options
 * off a page, each comparison, nodes placed on the wrong object, options that take their text and
 * link from saved values, SetVariable nodes on a page, player-prefixed keys and EnableIf objects.
 * Each test writes its values through Savable before the page opens or the object is spawned.
 * SpawnOption, AddEnableIf and AddVariable build the options and nodes, while StoryHost runs the
 * scene and reports the current cube.
 */
using System;
using UnityEngine;
using Xunit;

// Conditional options, options from saved values, story variables and objects shown only if.
public class VariableTests : SceneTest
{
    [Fact]
    public void AnOptionWhoseConditionFailsStaysOffThePage()
    {
        // Gold is 5, so the GreaterThan-2 option passes and the LessThan-2 option fails.
        new Savable("gold", 0).SetInt(5);
        StoryHost.SetUpScene();
        Resources.Register("Pages/A", () =>
        {
            GameObject page = StoryHost.NewPage("A", null, null);
            OptionIf rich = StoryHost.AddOption(page, "Buy the sword", "A", Direction.Up).gameObject.AddComponent<OptionIf>();
            rich.variableName = "gold";
            rich.operation = ComparisonOperation.GreaterThan;
            rich.compareToInt = 2;
            OptionIf poor = StoryHost.AddOption(page, "Beg", "A", Direction.Left).gameObject.AddComponent<OptionIf>();
            poor.variableName = "gold";
            poor.operation = ComparisonOperation.LessThan;
            poor.compareToInt = 2;
            return page;
        });
        StoryHost.Open("A");
        Assert.True(StoryHost.WaitForUnlock(false));

        Cube cube = StoryHost.CurrentCube();
        Assert.Equal("Buy the sword", cube.upText.text);
        // The failing option leaves its side's text empty and that side's arrow hidden.
        Assert.Equal(string.Empty, cube.leftText.text);
        Assert.False(cube.leftArrow.activeSelf);
    }

    /// <summary>
    /// Each row gives the operation, the number compared to, a saved level that passes and one that
    /// fails; the same node is checked against both by changing the level between calls.
    /// </summary>
    [Theory]
    [InlineData(ComparisonOperation.LessThan, 3, 2, 3)]
    [InlineData(ComparisonOperation.GreaterThan, 3, 4, 3)]
    [InlineData(ComparisonOperation.EqualTo, 3, 3, 4)]
    [InlineData(ComparisonOperation.NotEqualTo, 3, 4, 3)]
    [InlineData(ComparisonOperation.True, 5, 1, 5)]
    [InlineData(ComparisonOperation.False, 5, 0, 5)]
    public void EachComparisonPassesAndFails(ComparisonOperation operation, int compareToInt, int passing, int failing)
    {
        // Only the variable name is set inside the build callback while the option spawns; the
        // operation and number are set afterwards, before DoLogic runs.
        OptionIf logic = SpawnOption(o => o.AddComponent<OptionIf>().variableName = "level").GetComponent<OptionIf>();
        logic.operation = operation;
        logic.compareToInt = compareToInt;
        Savable level = new Savable("level", 0);

        level.SetInt(passing);
        Assert.True(logic.DoLogic());
        level.SetInt(failing);
        Assert.False(logic.DoLogic());
    }

    [Fact]
    public void NodesOnTheWrongObjectLogTheirMistake()
    {
        // Both nodes go on bare objects with neither a Page nor an Option, and Logged collects
        // what they write.
        string log = Logged(() =>
        {
            Spawn("Loose logic", o => o.AddComponent<OptionIf>());
            Spawn("Loose variable", o => o.AddComponent<SetVariable>());
        });

        Assert.Contains("Loose logic: You can not put an OptionIf logic node on anything except an Option Object", log);
        Assert.Contains("Loose variable: You can not put a SetVariable node on anything except a Page Object", log);
    }

    [Fact]
    public void AnOptionTakesItsTextAndLinkFromSavedValues()
    {
        // The option's text and linked page come from the strings saved under these keys.
        new Savable("companion", string.Empty).SetString("Talk to Mira");
        new Savable("currentPage", string.Empty).SetString("Harbour");

        Option option = SpawnOption(o =>
        {
            o.AddComponent<OptionVariableLinkText>().variableName = "companion";
            o.AddComponent<OptionVariablePageLink>().variableName = "currentPage";
        }).GetComponent<Option>();
        Assert.Equal("Talk to Mira", option.text);
        Assert.Equal("Harbour", option.linkedPage);
    }

    [Fact]
    public void APageSetsAndAddsItsVariablesWhenItActivates()
    {
        // Add builds on the existing value: coins 4 + 3 = 7, weight 1.5 + 0.25 = 1.75, and strings
        // join, N then E giving NE; Set writes lives, speed and title, which had no value before.
        new Savable("coins", 0).SetInt(4);
        new Savable("weight", 0f).SetFloat(1.5f);
        new Savable("path", string.Empty).SetString("N");
        StoryHost.SetUpScene();
        Resources.Register("Pages/A", () =>
        {
            GameObject page = StoryHost.NewPage("A", null, null);
            AddVariable(page, "coins", VariableOperation.Add, SavableType.Int).intValue = 3;
            AddVariable(page, "weight", VariableOperation.Add, SavableType.Float).floatValue = 0.25f;
            AddVariable(page, "path", VariableOperation.Add, SavableType.String).stringValue = "E";
            AddVariable(page, "lives", VariableOperation.Set, SavableType.Int).intValue = 3;
            AddVariable(page, "speed", VariableOperation.Set, SavableType.Float).floatValue = 2.5f;
            AddVariable(page, "title", VariableOperation.Set, SavableType.String).stringValue = "Sir";
            return page;
        });
        StoryHost.Open("A");
        // A short run lets the page open and activate so its SetVariable nodes apply.
        StoryHost.Run(0.2f);

        Assert.Equal(7, new Savable("coins", 0).GetInt());
        Assert.Equal(1.75f, new Savable("weight", 0f).GetFloat());
        Assert.Equal("NE", new Savable("path", string.Empty).GetString());
        Assert.Equal(3, new Savable("lives", 0).GetInt());
        Assert.Equal(2.5f, new Savable("speed", 0f).GetFloat());
        Assert.Equal("Sir", new Savable("title", string.Empty).GetString());
    }

    [Fact]
    public void KeysBeginWithThePlayerNameAndAMissingKeyGetsItsDefault()
    {
        // With no player name saved, the default player name becomes the key prefix and the
        // default 7 is written under it.
        Savable first = new Savable("score", 7);
        Assert.Equal("Please Enter Player Name", PlayerPrefs.GetString("currentPlayer"));
        Assert.Equal(7, PlayerPrefs.GetInt("Please Enter Player Namescore"));

        PlayerPrefs.SetString("currentPlayer", "Ann");
        // After the player changes, a new Savable's key starts with Ann, while first still reads
        // 7, so it keeps the key it was built with.
        Savable theirs = new Savable("score", 2);
        Assert.Equal("Annscore", theirs.GetKey());
        Assert.Equal(2, PlayerPrefs.GetInt("Annscore"));
        Assert.Equal(7, first.GetInt());
    }

    [Fact]
    public void AnObjectStaysActiveOnlyIfTheSavedIntMatches()
    {
        // The door is 1, so only the object whose EnableIf compares to 1 stays active.
        new Savable("door", 0).SetInt(1);

        GameObject open = Spawn("Open door", o => AddEnableIf(o, 1));
        GameObject shut = Spawn("Shut door", o => AddEnableIf(o, 0));

        Assert.True(open.activeSelf);
        Assert.False(shut.activeSelf);
    }

    // An option under a page, woken with what build adds to it.
    private static GameObject SpawnOption(Action<GameObject> build)
    {
        // Assigned inside the callback and returned after Spawn, so the caller gets the option
        // object.
        GameObject optionObject = null;
        Spawn("Page", page =>
        {
            // The option is parented under a Page and given its Option before build runs, so the
            // nodes build adds sit on an Option object as the placement checks require.
            page.AddComponent<Page>();
            optionObject = new GameObject("Option");
            optionObject.transform.parent = page.transform;
            optionObject.AddComponent<Option>();
            build(optionObject);
        });
        return optionObject;
    }

    private static void AddEnableIf(GameObject target, int compareToInt)
    {
        // Every EnableIf made here reads the door key.
        EnableIf enableIf = target.AddComponent<EnableIf>();
        enableIf.variableName = "door";
        enableIf.compareToInt = compareToInt;
    }

    private static SetVariable AddVariable(GameObject page, string name, VariableOperation operation, SavableType type)
    {
        // The node goes on the page object itself, the only place a SetVariable node may sit.
        SetVariable variable = page.AddComponent<SetVariable>();
        variable.variableName = name;
        variable.variableOperation = operation;
        variable.savableType = type;
        return variable;
    }
}
