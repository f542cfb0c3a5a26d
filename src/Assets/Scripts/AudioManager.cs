/*
 * A single point for sound effects and background music. InitialAudio loads saved volumes and
 * instantiates the "Sound" and "Music" prefabs as children; their SoundPlay and MusicPlay
 * components do the playback. With under 400 MB of reported system memory, both volumes are saved
 * as 0 and no prefab is made, so the play and stop calls do nothing while the component references
 * are null. Raising a volume above 0.01 later creates the prefabs on demand.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
    /// <summary>
    /// One enum shared by both players; the caller picks PlaySound or PlayMusic for a value.
    /// </summary>
    public enum AudioType
    {
        S_Page,
        S_Window,
        S_Button,
        S_Door,
        S_Boom,
        S_Car,
        S_Brake,
        S_CTStart,
        S_CTMachine,
        S_Elevator,
        S_Dust,
        S_GameStart,
        S_Knife,
        S_Open,
        S_Heart,
        S_Lazer,
        S_Drop,
        S_Emergency,
        S_Electric,
        S_Electric2,
        S_Cash,
        S_Right,
        S_Hammer,
        S_Spray,
        S_Saw,
        S_DropMeat,
        S_ElecSaw,
        S_Drill,
        S_Energy,
        M_MainTable,
        M_Play,
        M_Lose,
        M_Win
    } 

    public static AudioManager Instance;

    private GameObject soundPrb;
    private GameObject musicPrb;
    private SoundPlay soundPlay;
    private MusicPlay musicPlay;

    private float soundVolum;       //音效音量
    private float musicVolum;       //背景音乐音量

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

	// Use this for initialization
	void Start ()
    {
	    
	}

    public void InitialAudio()
    {
        // systemMemorySize is in megabytes. Setting 0 through the properties also saves 0 and does
        // not create prefabs.
        if (SystemInfo.systemMemorySize < 400)
        {
            SoundVolum = 0;
            MusicVolum = 0;
            return;
        }
        GetVolum();
        GeneratePrb();
    }
    
    /// <summary>
    /// Each prefab is created only while its field is null, so repeated calls from InitialAudio and
    /// the setters build each one once.
    /// </summary>
    void GeneratePrb()
    {
        if (soundPrb == null)
        {
            soundPrb = Instantiate(Resources.Load("Sound")) as GameObject;
            soundPrb.transform.parent = transform;
            soundPlay = soundPrb.GetComponent<SoundPlay>();
            if (soundPlay != null)
                soundPlay.UpdateSound();
        }
        if (musicPrb == null)
        {
            musicPrb = Instantiate(Resources.Load("Music")) as GameObject;
            musicPrb.transform.parent = transform;
            musicPlay = musicPrb.GetComponent<MusicPlay>();
            if (musicPlay != null)
                musicPlay.UpdateMusic();
        }
    }

    public float SoundVolum
    {
        get { return soundVolum; }
        set
        {
            // For example, 1.4 becomes 1 and -0.2 becomes 0.
            soundVolum = Mathf.Clamp01(value);
            if (soundPlay != null)
                soundPlay.UpdateSound();
            else if (soundVolum > 0.01f)
            {
                // GeneratePrb builds both prefabs, so raising either volume enables both players.
                GeneratePrb();
            }
            PlayerPrefs.SetFloat("SoundVol", soundVolum);
            PlayerPrefs.Save();
        }
    }

    public float MusicVolum
    {
        get { return musicVolum; }
        set
        {
            musicVolum = Mathf.Clamp01(value);
            if (musicPlay != null)
                musicPlay.UpdateMusic();
            else if (musicVolum > 0.01f)
            {
                GeneratePrb();
            }
            PlayerPrefs.SetFloat("MusicVol", musicVolum);
            PlayerPrefs.Save();
        }
    }


    /// <summary>
    /// Requests made before a player exists are dropped rather than queued.
    /// </summary>
    public void PlaySound(AudioType type)
    {
        if (soundPlay == null) return;
        soundPlay.PlaySound(type);
    }

    public void PlayMusic(AudioType type)
    {
        if (musicPlay == null) return;
        musicPlay.PlayMusic(type);
    }

    public void StopSound(AudioType type)
    {
        if (soundPlay != null)
            soundPlay.StopSound(type);
    }

    public void StopMusic(AudioType type)
    {
        if (musicPlay != null)
            musicPlay.StopMusic(type);
    }

    public void StopAllSounds()
    {
        if (soundPlay != null)
            soundPlay.StopAllSounds();
    }

    public void StopAllMusics()
    {
        if (musicPlay != null)
            musicPlay.StopAllMusics();
    }

    /// <summary>
    /// Saved values go straight into the fields, skipping the save and prefab creation. A missing
    /// key instead uses the setter, which saves 0.5 and, because 0.5 exceeds 0.01 while no player
    /// exists, already calls GeneratePrb; InitialAudio's own call then finds both prefabs present.
    /// </summary>
    private void GetVolum()
    {
        if (PlayerPrefs.HasKey("SoundVol"))
        {
            soundVolum = PlayerPrefs.GetFloat("SoundVol");
        }
        else
        {
            SoundVolum = 0.5f;
        }
        if (PlayerPrefs.HasKey("MusicVol"))
        {
            musicVolum = PlayerPrefs.GetFloat("MusicVol");
        }
        else
        {
            MusicVolum = 0.5f;
        }

    }
}
