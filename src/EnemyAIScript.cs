/*
 * Runs one guard: optional waypoint patrol in some missions, being lured by a whistle or a thrown
 * stone, spotting the player, chasing, fighting and dying. Update does most of the work each
 * frame, branching on the GameObject name ("Enemy" fails the mission on detection, "EnemyFight"
 * turns to chase and fight) and on GameManager.instance.selectedMission. State is shared through
 * flags: CallEnemy and CallEnemyAtStonePoint set playerHidden, which mutes the fight sight check
 * until LookAtPlayerNow clears it, and PlayerInsight moves destinationPoint itself, so later
 * arrival checks use where the player stood when seen. DecreaseHealth ends by disabling this
 * component, so Update stops after death.
 */
using ControlFreak2;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class EnemyAIScript : MonoBehaviour
{
    /// <summary>
    /// Holds only the first guard whose Start runs; other guards in the scene are not reachable
    /// through it.
    /// </summary>
    public static EnemyAIScript instance;

    #region Variables
    [SerializeField] private Transform playerCharacter;
    [SerializeField] private bool playerDetected;
    [SerializeField] private bool canDetect;
    public NavMeshAgent agent;
    [SerializeField] private Transform destinationPoint;
    [SerializeField] private Transform stoneDestinationPoint;
    Animator animator;
    bool reachedAtDestination;
    public bool playerSpotted;
    /// <summary>
    /// Combo counter: CheckForCombo raises it, CheckForNextS reads it and resets it to 0.
    /// </summary>
    public int hitNum = 0;
    public Transform eye;
    /// <summary>
    /// Used as the y component of the sight ray's direction, so it tilts the ray rather than
    /// raising its start.
    /// </summary>
    public float height;
    bool lookAt;
    /// <summary>
    /// Full health is 1; DecreaseHealth subtracts healthDecrement per call.
    /// </summary>
    public float health = 1;
    public float healthDecrement;
    public GameObject hitArea;
    bool playerHidden;
    bool isDead;
    bool soundPlayed;
    public Transform[] patrolPoints;
    public int currentPatrolPoint;
    public float waitOnEachWaypoint;
    /// <summary>
    /// Set true only in Start for the patrol missions; any detection in the fight branch sets it
    /// false and nothing here sets it true again.
    /// </summary>
    bool canPatrol;

    public UnityEvent onDeath;
    public UnityEvent onPlayerDetected;

    public GameObject bodyHitArea;
    public GameObject hitBox1;
    public GameObject hitBox2;
    public bool chipkuKill;

    public bool heCanReactToStone;
    #endregion

    #region Methods

    private void Start()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Needs an object tagged Player to exist when Start runs.
        playerCharacter = GameObject.FindGameObjectWithTag("Player").transform;
        animator = GetComponent<Animator>();

        if (patrolPoints.Length > 0)
        {

            // Patrol begins only in missions 6, 9, 10 and 14 and only when waypoints are assigned.
            if (GameManager.instance.selectedMission == 6 || GameManager.instance.selectedMission == 9 || GameManager.instance.selectedMission == 10 || GameManager.instance.selectedMission == 14)
            {
                canPatrol = true;
                StartCoroutine(GetNextWaypoint());
            }

        }

        if (gameObject.name == "EnemyFight")
        {
            hitBox1.SetActive(false);
            hitBox2.SetActive(false);
        }
        
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Y) && heCanReactToStone)
        {
            CallEnemyAtStonePoint();
        }

        // The agent is looked up on each frame it is still missing, except in mission 1, where
        // only an agent assigned in the Inspector is used.
        if (agent == null && GameManager.instance.selectedMission != 1)
        {
            agent = gameObject.GetComponent<NavMeshAgent>();
        }

        if(playerDetected == false && canDetect == true && playerSpotted == false)
        {
            if(gameObject.name == "EnemyFight")
            {
                // && binds tighter than ||, so this reads as (not crouching and vertical above
                // 0.5) or horizontal above 0.5; the inner check then also requires not crouching
                // and a distance under 6.5 units.
                if(PlayerControl.instance.isCrouching == false && CF2Input.GetAxis("Vertical") > 0.5f || CF2Input.GetAxis("Horizontal") > 0.5f)
                {
                    if (Vector3.Distance(transform.position, playerCharacter.position) < 6.5f && PlayerControl.instance.isCrouching == false)
                    {
                        canPatrol = false;
                        LookAtPlayerNow();
                    }
                }
            }
            else if (gameObject.name == "Enemy")
            {
                if (PlayerControl.instance.isCrouching == false && CF2Input.GetAxis("Vertical") > 0.5f || CF2Input.GetAxis("Horizontal") > 0.5f)
                {
                    if (Vector3.Distance(transform.position, playerCharacter.position) < 6.5f && PlayerControl.instance.isCrouching == false)
                    {
                        // For the guard named Enemy, such a detection fails the mission; setting
                        // playerDetected keeps this from running again.
                        Debug.Log("Detected");
                        playerDetected = true;
                        GameplayManager.instance.failedReason.text = "You have been spotted, Mission Failed";
                        StartCoroutine(PlayerScript.instance.ShowMissionFailed());
                    }
                }
            }
        }

        // Each press of L before the guard arrives sends it toward destinationPoint again and
        // replays the whistle.
        if (CF2Input.GetKeyUp(KeyCode.L) && reachedAtDestination == false)
        {
            CallEnemy();
        }

        // Mission 8 matches this block and the next; once this one sets reachedAtDestination, the
        // next one no longer runs.
        if (GameManager.instance.selectedMission == 3 || GameManager.instance.selectedMission == 8)
        {
            if (Vector3.Distance(transform.position, destinationPoint.position) < 1f && reachedAtDestination == false)
            {
                reachedAtDestination = true;
                agent.isStopped = true;
                animator.SetFloat("VertiMove", 0);
                agent.enabled = false;
                canDetect = true;
                // On arrival the fail triggers swap: the character-cross one turns on, the
                // door-cross one off, and the cover button appears.
                PlayerControl.instance.level3CharacterCrossFail.SetActive(true);
                PlayerControl.instance.level3DoorCrossFail.SetActive(false);
                PlayerControl.instance.coverBtn.SetActive(true);
            }
        }
        
        if(GameManager.instance.selectedMission == 4 || GameManager.instance.selectedMission == 8)
        {
            if (Vector3.Distance(transform.position, destinationPoint.position) < 1f && reachedAtDestination == false && playerSpotted == false)
            {
                reachedAtDestination = true;
                agent.isStopped = true;
                animator.SetFloat("VertiMove", 0);
                agent.enabled = false;
                canDetect = true;
                PlayerControl.instance.level3CharacterCrossFail.SetActive(true);
                PlayerControl.instance.level3DoorCrossFail.SetActive(false);
                PlayerControl.instance.coverBtn.SetActive(true);
            }
        }

        if(GameManager.instance.selectedMission == 6 || GameManager.instance.selectedMission == 9 || GameManager.instance.selectedMission == 14 || GameManager.instance.selectedMission == 10)
        {
            // GetNextWaypoint advances currentPatrolPoint before it waits, so on the next frame
            // this distance is measured to the new point and one arrival starts one coroutine, as
            // long as consecutive waypoints lie more than 0.5 units apart.
            if (canPatrol == true && patrolPoints.Length > 0 && Vector3.Distance(transform.position, patrolPoints[currentPatrolPoint].position) < 0.5f)
            {
                agent.isStopped = true;
                agent.GetComponent<Animator>().SetFloat("VertiMove", 0);
                StartCoroutine(GetNextWaypoint());
            }
        }

        if(gameObject.name == "EnemyFight")
        {
            if(GameManager.instance.selectedMission == 4 || GameManager.instance.selectedMission == 5 || GameManager.instance.selectedMission == 6 || GameManager.instance.selectedMission == 7 || GameManager.instance.selectedMission == 8 || GameManager.instance.selectedMission == 9 || GameManager.instance.selectedMission == 10 || GameManager.instance.selectedMission == 11 || GameManager.instance.selectedMission == 12 || GameManager.instance.selectedMission == 13 || GameManager.instance.selectedMission == 14 || GameManager.instance.selectedMission == 15)
            {
                if(playerHidden == false)
                {
                    Vector3 dir = playerCharacter.position - eye.position;

                    // The shout plays once per guard, on the first frame lookAt is true.
                    if (lookAt == true)
                    {
                        transform.LookAt(playerCharacter);
                        if(soundPlayed == false)
                        {
                            soundPlayed = true;
                            SoundManager.instance.heyYouSound.Play();

                        }
                        
                    }

                    // While the living guard stays within 2 units of destinationPoint, this fires
                    // the fight trigger and rolls HitHard on every frame.
                    if (Vector3.Distance(transform.position, destinationPoint.position) < 2f && isDead == false)
                    {
                        reachedAtDestination = true;
                        agent.isStopped = true;
                        animator.SetTrigger("Start Fight");
                        HitHard();
                    }

                    // Vector3.Angle returns 0 to 180 degrees, so this test passes when dir lies
                    // within 90 degrees of up plus forward.
                    float angleToPlayer = Vector3.Angle(dir, Vector3.up + transform.forward);

                    if (angleToPlayer >= -90 && angleToPlayer <= 90)
                    {
                        RaycastHit hit;

                        // The ray reaches 5 units and only a collider on an object named PLAYER
                        // counts; hitting anything else leaves the state unchanged.
                        if (Physics.Raycast(eye.position, new Vector3(dir.x, height, dir.z), out hit, 5f))
                        {
                            Debug.DrawLine(eye.position, hit.point, Color.red);

                            if (hit.collider.gameObject.name == "PLAYER")
                            {
                                canDetect = false;
                                lookAt = true;
                                canPatrol = false;
                                playerSpotted = true;
                                PlayerInsight();
                            }
                        }
                        else
                        {
                            // Only a ray that hits nothing stops the fight; a ray blocked by some
                            // other object does not.
                            animator.ResetTrigger("Start Fight");
                            animator.SetTrigger("Stop Fight");
                        }
                    }
                }
            }
        }        
    }

    public void LookAtPlayerNow()
    {
        playerHidden = false;
        playerDetected = true;
        transform.LookAt(playerCharacter);
        onPlayerDetected.Invoke();
    }

    /// <summary>
    /// Advances and wraps the index first: with three points, 0 becomes 1 and 2 wraps to 0; with
    /// one point it stays 0. After waitOnEachWaypoint seconds it resumes the agent toward that
    /// point, setting VertiMove to 1 only when the wait is non-zero.
    /// </summary>
    IEnumerator GetNextWaypoint()
    {
        if (currentPatrolPoint < patrolPoints.Length - 1)
        {
            currentPatrolPoint++;
        }
        else
        {
            currentPatrolPoint = 0;
        }
        yield return new WaitForSeconds(waitOnEachWaypoint);
        if(waitOnEachWaypoint != 0)
        {
            agent.GetComponent<Animator>().SetFloat("VertiMove", 1);
        }
        agent.isStopped = false;
        agent.SetDestination(patrolPoints[currentPatrolPoint].position);
    }

    public void DisablePoliceDetection()
    {
        canDetect = false;
    }

    /// <summary>
    /// Sets playerHidden so the fight sight block in Update stops until LookAtPlayerNow runs, sends
    /// the guard to destinationPoint and hides the whistle button.
    /// </summary>
    public void CallEnemy()
    {
        playerHidden = true;
        agent.isStopped = false;
        agent.GetComponent<Animator>().SetFloat("VertiMove", 1);
        agent.SetDestination(destinationPoint.position);
        PlayerControl.instance.whistleBtn.SetActive(false);
        SoundManager.instance.whistle.Play();
    }

    /// <summary>
    /// Without heCanReactToStone this does nothing, whether reached from the Y key in Update or
    /// called from elsewhere.
    /// </summary>
    public void CallEnemyAtStonePoint()
    {
        if(heCanReactToStone)
        {
            playerHidden = true;
            agent.isStopped = false;
            agent.GetComponent<Animator>().SetFloat("VertiMove", 1);
            agent.SetDestination(stoneDestinationPoint.position);
        }        
    }

    /// <summary>
    /// HitCount goes to the animator only when the counter reaches 1; a second call raises it to 2
    /// without touching the animator.
    /// </summary>
    public void CheckForCombo()
    {
        hitNum++;

        if(hitNum == 1)
        {
            GetComponent<Animator>().SetInteger("HitCount", hitNum);
        }
        
    }

    /// <summary>
    /// A count of 2 passes 2 to the animator and any other count passes 0; either way the counter
    /// resets and both hit boxes close.
    /// </summary>
    public void CheckForNextS()
    {
        if(hitNum == 2)
        {
            GetComponent<Animator>().SetInteger("HitCount", 2);
            hitNum = 0;
        }
        else
        {
            GetComponent<Animator>().SetInteger("HitCount", 0);
            hitNum = 0;
        }
        hitBox1.SetActive(false);
        hitBox2.SetActive(false);
    }

    public void HitHard()
    {
        // Integer Random.Range excludes the upper bound, so rand is 0 to 99 and two of the hundred
        // values open the hit boxes: a 2 percent chance per call.
        int rand = Random.Range(0, 100);
        if(rand == 1 || rand == 99)
        {
            hitBox1.SetActive(true);
            hitBox2.SetActive(true);
            CheckForCombo();
        }
        
    }

    public void PlayerInsight()
    {
        agent.isStopped = false;
        agent.GetComponent<Animator>().SetFloat("VertiMove", 2);
        // Moves the destinationPoint transform itself, so the whistle target and the arrival
        // checks in Update now use the player's position at this moment.
        destinationPoint.position = playerCharacter.position;
        agent.SetDestination(destinationPoint.position);
    }

    public void DecreaseHealth()
    {
        // Example with healthDecrement 0.25: 1, 0.75, 0.5, 0.25, then 0 on the fourth call, which
        // runs the death steps; after that health is 0 and further calls do nothing.
        if(health > 0.01f)
        {
            health -= healthDecrement;

            if(health < 0.01)
            {
                health = 0;
                hitBox1.SetActive(false);
                hitBox2.SetActive(false);
                animator.CrossFade("DIE", 0);
                hitArea.SetActive(false);
                isDead = true;
                agent.enabled = false;
                // Disabling this component stops Update, so no detection or fight logic runs after
                // death.
                enabled = false;
                GetComponent<Collider>().enabled = false;
                transform.Find("GameObject").gameObject.SetActive(false);
                onDeath.Invoke();
            }
        }
    }

    public void EnableDetection()
    {
        canDetect = true;        
    }

    public void CrackTheNeck()
    {
        SoundManager.instance.neckCrackSound.Play();
        PlayerControl.instance.movementStick.SetActive(true);
        // Mission 5 only: turns its fail trigger off if it is still active.
        if(GameManager.instance.selectedMission == 5 && GameplayManager.instance.mission5LevelFailTrigger.activeSelf == true)
        {
            GameplayManager.instance.mission5LevelFailTrigger.SetActive(false);
        }
        onDeath.Invoke();
    }

    /// <summary>
    /// Same as CrackTheNeck but with no sound and no mission 5 check.
    /// </summary>
    public void CrackTheNeckStrangle()
    {   
        PlayerControl.instance.movementStick.SetActive(true);
        onDeath.Invoke();
    }
    #endregion
}
