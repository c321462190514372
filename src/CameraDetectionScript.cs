/*
 * Fails the mission when the player enters this trigger: it stops the parent camera's animation,
 * sets the fail reason and calls MissionFailed two seconds later.
 */
using System.Collections;
using UnityEngine;

public class CameraDetectionScript : MonoBehaviour
{
	Animator animator;

	void Start ()
	{
		animator = GetComponentInParent<Animator>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			animator.enabled = false;
			GameplayManager.instance.failedReason.text = "You have been detected by Security Camera";
			StartCoroutine(SetAlarmAndFailTheMission());
		}
	}

	IEnumerator SetAlarmAndFailTheMission()
	{
		yield return new WaitForSeconds(2);
		GameplayManager.instance.MissionFailed();
	}
}
