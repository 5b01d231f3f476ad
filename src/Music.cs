using UnityEngine;

public class Music : MonoBehaviour {
    // Material or ambient track
    public AudioClip music;

    // List of chime instrument noises
    public AudioClip[] chimes;

    // List of single ambient notes
    public AudioClip[] tones;

    // Ambient background track - interchangeable with music
    public AudioClip ambience;

    private AudioManager audioManager;

    public float musicVolume = 1.0f;
    public float musicFadeDuration = 3f;

    public float ambienceVolume = 1.0f;
    public float ambienceFadeDuration = 3f;

    public bool syncMusic = true;
    public bool changeMusic = true;
    public bool changeAmbience = true;

    void Awake () {
        InitializeAudioManager();
    }

    void InitializeAudioManager() {
        // Looks up by name, so only one object named AudioManager is reused across scenes.
        GameObject audioManagerObject = GameObject.Find("AudioManager");

        if (audioManagerObject == null) {
            audioManagerObject = new GameObject("AudioManager");
            audioManagerObject.AddComponent<AudioManager>();
            // prevents overlapping AudioManagers
            DontDestroyOnLoad(audioManagerObject);
        }
        // A found object lacking the component yields null here and PlayTrack will throw.
        audioManager = audioManagerObject.GetComponent<AudioManager>();
    }

    public void PlayTrack() {
        // Passes this whole component so the manager can read the clips, volumes and flags.
        audioManager.ChangeTrack(this);
    }
}
