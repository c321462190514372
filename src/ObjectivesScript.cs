/*
 * Keeps the first ObjectivesScript to start as the static instance and writes given strings into
 * its objective Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectivesScript : MonoBehaviour
{
    public static ObjectivesScript instance;

    public Text objectiveText;

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void SetObjectiveText(string text)
    {
        objectiveText.text = text;
    }
}
