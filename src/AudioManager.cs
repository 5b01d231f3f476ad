using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The last entry in each music and ambience list is the current track. Earlier entries fade to
/// zero and are removed.
/// </summary>
public class AudioManager : MonoBehaviour {

    private List<AudioSource> musicSources = new List<AudioSource>();
    private List<AudioSource> chimeSources = new List<AudioSource>();
    private List<AudioSource> toneSources = new List<AudioSource>();
    private float musicCrossfadeDuration = 3;
    private List<AudioSource> ambienceSources = new List<AudioSource>();
    private float ambienceCrossfadeDuration = 3;
    private AudioSource introSource;
    private float ambienceVolume = 1;
    private float musicVolume = 1;
    private List<AudioClip> chimes = new List<AudioClip>();
    private List<AudioClip> tones = new List<AudioClip>();
    private int nextChime = 0;
    private int nextTone = 0;
    [HideInInspector]
    public bool isMenu = false;
    private float musicFadeProgress = 0;
    private float ambienceFadeProgress = 0;

    /// <summary>
    /// Each list starts with one source, so the Count - 1 lookups in ChangeTrack and CrossFade
    /// never hit an empty list.
    /// </summary>
    private void Awake () {
		musicSources.Add(InitializeAudioSource());
		introSource = InitializeAudioSource();
		ambienceSources.Add(InitializeAudioSource());
	}

	/// <summary>
	/// Change the music tracks to those provided and transition using the crossfade durations defined in the music tracks
	/// </summary>
	/// <param name="newMusic"></param>
	public void ChangeTrack(Music newMusic){
		// A new source is added only when the clip differs and the change is requested. It starts
		// at volume 0 and CrossFade raises it.
		if(ambienceSources[ambienceSources.Count - 1].clip != newMusic.ambience && newMusic.changeAmbience){
			ambienceSources.Add(InitializeAudioSource());
			ambienceSources[ambienceSources.Count - 1].clip = newMusic.ambience;
			ambienceSources[ambienceSources.Count - 1].Play();
			ambienceSources[ambienceSources.Count - 1].volume = 0;
			ambienceSources[ambienceSources.Count - 1].loop = true;
			ambienceCrossfadeDuration = newMusic.ambienceFadeDuration;
		}
		// Progress resets even when no source is added, so a volume-only change still eases to the
		// new level.
		ambienceFadeProgress = 0;
		ambienceVolume = newMusic.ambienceVolume;
		if(musicSources[musicSources.Count - 1].clip != newMusic.music && newMusic.changeMusic){
			musicSources.Add(InitializeAudioSource());
			musicSources[musicSources.Count - 1].clip = newMusic.music;
			// Count - 2 is the previous current track. With syncMusic the new clip starts at the
			// old clip's playback time.
			if(newMusic.syncMusic) musicSources[musicSources.Count - 1].time = musicSources[musicSources.Count - 2].time;
			musicSources[musicSources.Count - 1].Play();
			musicSources[musicSources.Count - 1].volume = 0;
			musicSources[musicSources.Count - 1].loop = true;
			musicCrossfadeDuration = newMusic.musicFadeDuration;
		}
		musicFadeProgress = 0;
		musicVolume = newMusic.musicVolume;
		// The clips are copied into these lists, which replace the previous level's set.
		chimes.Clear();
		tones.Clear();
		foreach (AudioClip chime in newMusic.chimes)
		{
			chimes.Add(chime);
		}
		foreach (AudioClip tone in newMusic.tones)
		{
			tones.Add(tone);
		}
	}

    void Update () {
		CrossFade(); //Do the crossfade between the music ending as it progresses
		ClearChimesAndTones(); //Clear out the chime and tone audioSources after they are finished
	}

	/// <summary>
	/// Clear Chimes and tones.
	/// </summary>
	void ClearChimesAndTones(){
		// Walks backwards so RemoveAt does not skip the following entry.
		for (int i = chimeSources.Count - 1; i >= 0; i--)
		{
			if (!chimeSources[i].isPlaying)
			{
				Destroy(chimeSources[i]);
				chimeSources.RemoveAt(i);
			}
		}

		for (int i = toneSources.Count - 1; i >= 0; i--)
		{
			if (!toneSources[i].isPlaying)
			{
				Destroy(toneSources[i]);
				toneSources.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Plays through a set of tone sounds in the desired order
	/// </summary>
	private void PlayNextTone(){
		if(tones.Count == 0){
			Debug.Log("No tones have been set up in the music object for this level.");
			return;
		}
		// The index advances before playing, so the first call plays entry 1 when there are two or
		// more.
		nextTone++;
		if(nextTone >= tones.Count){
			nextTone = 0;
		}
		// Each tone gets a new source, which ClearChimesAndTones removes once it stops.
		float tempVol = 0.8f;
		if(isMenu) tempVol = 0.6f;
		toneSources.Add(InitializeAudioSource());
		toneSources[toneSources.Count - 1].PlayOneShot(tones[nextTone], tempVol);
	}

	/// <summary>
	/// Plays through a set of chime sounds in the desired order
	/// </summary>
	private void PlayNextChime(){ //used to play tones and chimes through an array of selected music in a desired order
		if(chimes.Count == 0){
			Debug.Log("No chimes have been set up in the music object for this level.");
			return;
		}
		nextChime++;
		if(nextChime >= chimes.Count){
			nextChime = 0;
		}
		float tempVol = 0.8f;
		if(isMenu) tempVol = 0.7f;
		chimeSources.Add(InitializeAudioSource());
		chimeSources[chimeSources.Count - 1].PlayOneShot(chimes[nextChime], tempVol);
	}

	private void CrossFade(){
		// Progress adds frame time over duration, e.g. a 3 s fade at 60 fps adds about 0.0056 per
		// frame and reaches 1 after 3 s.
		ambienceFadeProgress += Time.deltaTime / ambienceCrossfadeDuration;
		musicFadeProgress += Time.deltaTime / musicCrossfadeDuration;
		//Smoothly transition between the music and ambience tracks, deleting them when they are no longer needed
		for (int i = musicSources.Count - 2; i >= 0; i--)
		{
			// SmoothStep clamps progress to 1, where it returns the target, so old tracks reach
			// exactly 0 and are destroyed.
			musicSources[i].volume = Mathf.SmoothStep(musicSources[i].volume, 0, musicFadeProgress);
			// Lower numbers mean higher priority, so the current track gets 1 and older ones get 2
			// and up.
			musicSources[i].priority = i+2;
			if(musicSources[i].volume <= 0){
				Destroy(musicSources[i]);
				musicSources.RemoveAt(i);
			}
		}
		musicSources[musicSources.Count - 1].volume = Mathf.SmoothStep(musicSources[musicSources.Count - 1].volume, musicVolume, musicFadeProgress);
		musicSources[musicSources.Count - 1].priority = 1;
		for (int i = ambienceSources.Count - 2; i >= 0; i--)
		{
			ambienceSources[i].volume = Mathf.SmoothStep(ambienceSources[i].volume, 0, ambienceFadeProgress);
			ambienceSources[i].priority = i+2;
			if(ambienceSources[i].volume <= 0){
				Destroy(ambienceSources[i]);
				ambienceSources.RemoveAt(i);
			}
		}
		ambienceSources[ambienceSources.Count - 1].volume = Mathf.SmoothStep(ambienceSources[ambienceSources.Count - 1].volume, ambienceVolume, ambienceFadeProgress);
		ambienceSources[ambienceSources.Count - 1].priority = 1;
	}

	/// <summary>
	/// Initializes a new audio source.
	/// </summary>
	/// <returns>The audio source.</returns>
	AudioSource InitializeAudioSource()
	{
		AudioSource temp = gameObject.AddComponent<AudioSource>();
		// Sources play without effects, listener effects or reverb zones.
		temp.bypassListenerEffects = true;
		temp.bypassReverbZones = true;
		temp.bypassEffects = true;
		return temp;
	}
}
