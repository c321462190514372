/*
 * Wraps a Unity event set in the Inspector so other scripts can cut the lasers through the shared
 * instance.
 */
using UnityEngine;
using UnityEngine.Events;

public class DeactivateLaserSwitch : MonoBehaviour
{

	public UnityEvent cutLasers;

	public static DeactivateLaserSwitch instance;

	void Start()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public void DeactivateLasers()
	{
		Debug.Log("LLL");
		cutLasers.Invoke();
	}
}
