/*
 * Tests that page music and ambience play through AudioSources on a single object named
 * AudioManager: one turns pages built by StoryHost, the others spawn Music objects directly and
 * call PlayTrack, then step time and read the sources' clips, volumes and playback times.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Page music through one AudioManager.
public class MusicTests : SceneTest
{
    private readonly AudioClip wind = StoryHost.Clip("Wind", 30);
    private readonly AudioClip theme = StoryHost.Clip("Theme", 60);
    private readonly AudioClip battle = StoryHost.Clip("Battle", 60);

    [Fact]
    public void AForcedChangeBringsInTheNextPagesMusicOverSevenSeconds()
    {
        StoryHost.SetUpScene();
        Resources.Register("Pages/A", () =>
        {
            GameObject page = StoryHost.NewPage("A", theme, wind);
            StoryHost.AddOption(page, "Fight", "B", Direction.Left).forceMusicChange = true;
            return page;
        });
        Resources.Register("Pages/B", () =>
        {
            GameObject page = StoryHost.NewPage("B", battle, wind);
            page.GetComponent<Music>().changeMusic = false;
            return page;
        });
        StoryHost.Open("A");
        Assert.True(StoryHost.WaitForUnlock(false));
        StoryHost.Run(2);
        // After 2 s on page A the theme has reached full volume 1.
        Assert.Equal(1, Playing(theme).volume);

        // The old track fades out over 7 s, not the page's 3.
        Assert.True(StoryHost.Turn("left"));
        Assert.InRange(Playing(battle).volume, 0, 0.01f);
        StoryHost.Run(4);
        // The theme is still playing 4 s after the turn; by 7.5 s battle is at 1 and the theme is
        // gone.
        Assert.NotNull(Playing(theme));
        StoryHost.Run(3.5f);
        Assert.Equal(1, Playing(battle).volume);
        Assert.Null(Playing(theme));
        // The shared wind ambience keeps one source rather than gaining a second copy.
        Assert.Single(Sources(), source => source.clip == wind);
        Assert.Single(Scene.objects, o => o.name == "AudioManager");
    }

    [Fact]
    public void ACrossfadeRaisesTheNewTrackInTimeWithTheOldAndRemovesTheOld()
    {
        PlayMusic(theme, wind, m => m.musicVolume = 0.5f);
        Scene.Step(3);
        Assert.Equal(0.5f, Playing(theme).volume);

        PlayMusic(battle, wind, m => m.musicVolume = 0.8f);
        // The incoming track starts silent, at the old track's playback time.
        Assert.Equal(Playing(theme).time, Playing(battle).time);
        Assert.Equal(0, Playing(battle).volume);
        Scene.Step(1.5f);
        Assert.InRange(Playing(theme).volume, 0.01f, 0.49f);
        Assert.InRange(Playing(battle).volume, 0.01f, 0.79f);
        Scene.Step(1.5f);
        Assert.Equal(0.8f, Playing(battle).volume);
        Assert.Null(Playing(theme));
        // Its time is 6 s: it started at the theme's 3 s and then played two 1.5 s steps, matched
        // to three decimals.
        Assert.Equal(6, Playing(battle).time, 3);
    }

    [Fact]
    public void ATrackThatMustNotChangeKeepsPlaying()
    {
        PlayMusic(theme, wind, m => { });
        PlayMusic(battle, StoryHost.Clip("Rain", 30), m =>
        {
            m.changeMusic = false;
            m.changeAmbience = false;
        });
        Scene.Step(3);

        // With changeMusic and changeAmbience both false, the first theme and wind stay the only
        // clips, listed by name.
        Assert.Equal(new[] { theme, wind }, Sources().Where(s => s.clip != null).Select(s => s.clip).OrderBy(c => c.name));
    }

    private void PlayMusic(AudioClip track, AudioClip ambience, System.Action<Music> configure)
    {
        Music music = null;
        // Spawn activates the object only after this runs, so Music wakes with its fields set;
        // PlayTrack then runs on it.
        Spawn("Music", o =>
        {
            music = o.AddComponent<Music>();
            music.music = track;
            music.ambience = ambience;
            configure(music);
        });
        music.PlayTrack();
    }

    private static List<AudioSource> Sources()
    {
        return GameObject.Find("AudioManager").components.OfType<AudioSource>().ToList();
    }

    private static AudioSource Playing(AudioClip clip)
    {
        // Null when no playing source holds the clip; more than one such source throws.
        return Sources().SingleOrDefault(source => source.clip == clip && source.isPlaying);
    }
}
