using System.Collections;
using UnityEngine;

/// <summary>
/// The player's health and the end of the mission: killed by hits, or through the mission-complete
/// trigger.
/// </summary>
public class PlayerScript : MonoBehaviour
{
    public static PlayerScript instance;

    public float health = 1;
    public float healthDecrement;

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == GameplayManager.instance.missionCompleteTrigger)
        {
            MissionCompleteConditions();
        }
    }

    /// <summary>
    /// Same rule as the guards': the 0.01 margin absorbs float error, so with health 1 and
    /// decrement 0.25 the fourth hit kills, and a dead player ignores further hits.
    /// </summary>
    public void DecreaseHealth()
    {
        if (health > 0.01f)
        {
            health -= healthDecrement;

            if (health < 0.01)
            {
                health = 0;
                GameplayManager.instance.ReasonOfFailure("You have been killed");
                StartCoroutine(ShowMissionFailed());
            }
        }
    }

    public IEnumerator ShowMissionFailed()
    {
        yield return new WaitForSeconds(2f);
        GameplayManager.instance.MissionFailed();
    }

    public void MissionCompleteConditions()
    {
        GameplayManager.instance.MissionComplete();
    }
}
