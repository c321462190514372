/*
 * Relays a correct keypad entry to the listeners wired to onCodeSuccess.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnterCodeMinigameTriggerScript : MonoBehaviour
{
    public UnityEvent onCodeSuccess;

    public void OnCodeEntered()
    {
        onCodeSuccess.Invoke();
    }
}
