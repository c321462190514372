/*
 * Keeps the selected mission number and ad counters in a single object that survives scene loads;
 * a later copy destroys itself so the first stays.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    //public Singleton of the Game Manager
    public static GameManager instance;

    public int selectedMission;

    public int pauseAdCounter;
    public int completeAdCounter;
    public int failAdCounter;

    private void Awake()
    {
        MakeSingleton();
    }

    void MakeSingleton()
    {
        if(instance == null)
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
