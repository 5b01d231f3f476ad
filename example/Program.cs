using System;
using UnityEngine;

/// <summary>
/// Reads a small story on the cube: each argument (left, right, up or down) holds that arrow key
/// until the page changes or 4 seconds pass, then waits for the new page's options to unlock.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        PlayerPrefs.path = "playerprefs.json";
        StoryHost.SetUpScene();
        RegisterStory();
        StoryHost.Open("Hall");

        StoryHost.WaitForUnlock(false);
        ShowOptions();
        foreach (string key in args)
        {
            Console.WriteLine("> holding " + key);
            StoryHost.Turn(key);
            if (StoryHost.WaitForUnlock(true))
            {
                ShowOptions();
            }
            else
            {
                Console.WriteLine("> the options did not unlock");
            }
        }

        Console.WriteLine("Current page: " + new Savable("currentPage", string.Empty).GetString());
        Console.WriteLine("hasKey: " + new Savable("hasKey", 0).GetInt());
    }

    private static void ShowOptions()
    {
        Cube cube = StoryHost.CurrentCube();
        Console.WriteLine($"> {StoryHost.CurrentPage().name}: up \"{cube.upText.text}\", down \"{cube.downText.text}\", left \"{cube.leftText.text}\", right \"{cube.rightText.text}\"");
    }

    private static void RegisterStory()
    {
        Resources.Register("Audio/Hall", StoryHost.Clip("Hall narration", 4));
        AudioClip wind = StoryHost.Clip("Wind", 30);
        AudioClip rain = StoryHost.Clip("Rain", 30);

        Resources.Register("Pages/Hall", () =>
        {
            GameObject page = StoryHost.NewPage("Hall", StoryHost.Clip("Hall theme", 60), wind);
            page.GetComponent<Page>().optionDelay = 1;
            StoryHost.AddOption(page, "Open the door", "Library", Direction.Left, 2);
            // Left is taken by the option of higher priority, so this one goes to a free side.
            StoryHost.AddOption(page, "Climb the stairs", "Tower", Direction.Left, 1);
            return page;
        });

        Resources.Register("Pages/Library", () =>
        {
            GameObject page = StoryHost.NewPage("Library", StoryHost.Clip("Library theme", 60), wind);
            SetVariable hasKey = page.AddComponent<SetVariable>();
            hasKey.variableName = "hasKey";
            hasKey.intValue = 1;
            StoryHost.AddOption(page, "Climb to the tower", "Tower", Direction.Left).forceMusicChange = true;
            return page;
        });

        Resources.Register("Pages/Tower", () =>
        {
            // The tower keeps the music that plays unless an option forces a change.
            GameObject page = StoryHost.NewPage("Tower", StoryHost.Clip("Tower theme", 60), rain);
            page.GetComponent<Music>().changeMusic = false;
            OptionIf ifKey = StoryHost.AddOption(page, "Open the chest", "Treasure", Direction.Up).gameObject.AddComponent<OptionIf>();
            ifKey.variableName = "hasKey";
            ifKey.operation = ComparisonOperation.True;
            StoryHost.AddOption(page, "Go down", "Hall", Direction.Down);
            return page;
        });

        Resources.Register("Pages/Treasure", () => StoryHost.NewPage("Treasure", StoryHost.Clip("Treasure theme", 60), rain));
    }
}
