using UnityEngine;

/// <summary>
/// Persistent singleton holding the game's audio sources, so music started in one scene keeps
/// playing across scene loads.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource menuBGMusic;
    public AudioSource gamePlayBGMusic;
    public AudioSource hitSound;
    public AudioSource doorOpenned;
    public AudioSource picklockClick;
    public AudioSource assassinateSound;
    public AudioSource heyYouSound;
    public AudioSource whistle;
    public AudioSource neckCrackSound;
    public AudioSource padBeep;
    public AudioSource correntCode;
    public AudioSource incorrectCode;
    public AudioSource error;

    private void Awake()
    {
        MakeSingleton();
    }

    /// <summary>
    /// The first copy survives scene loads and copies in reloaded scenes destroy themselves.
    /// </summary>
    void MakeSingleton()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
