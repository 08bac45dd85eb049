/*
 * Chases the nearest "Player"-tagged object through a NavMeshAgent and starts a sword strike when
 * within attackRange. UpdateTarget, run every half second from Start, sets target and
 * distanceToTarget, and Update uses them each frame to send the agent toward the player or halt
 * it. The public methods open or close swordHB or fire a bullet, and EnemyHealth disables this
 * component and swordHB when the enemy dies.
 */
using UnityEngine;
using System.Collections;

public class EnemyNav : MonoBehaviour
{
        private Animator animator;
        private AudioSource audioSource;
        
        

        private string enemyTag = "Player";
        private Transform target;
        private float distanceToTarget;

        public AudioClip footStepSFX;
        private float stepCooldown;

        public float attackRange = 15f;

        
        public float minDistanceToTarget = 7f;
        public float maxDistanceToTarget = 35f;

        private bool attackOnce;

        public float movementSpeed = 12f;

        public Collider swordHB;

        private UnityEngine.AI.NavMeshAgent agent;

        public Rigidbody bulletPrefab;
        public Transform bulletSpawn;
        public AudioClip gunShotSFX;

    // Start is called before the first frame update
    void Start()
    {
        agent = this.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
        audioSource = this.gameObject.GetComponent<AudioSource>();
        animator = this.gameObject.GetComponent<Animator>();
        InvokeRepeating("UpdateTarget", 0f, 0.5f);
       

    

       
    }

    // Update is called once per frame
    void Update()
    {
        
        
        if (target == null) {
            return;
        }

        // Between 7 and 35 the agent chases; below 7 it halts near the player, while the strike
        // check below still fires up to 15.
        if (distanceToTarget >= minDistanceToTarget && distanceToTarget <= maxDistanceToTarget) {
            PlayFootStep();
            animator.SetFloat("SpeedPercent", 1f);
            agent.isStopped = false;
            // The destination is set again each frame, so the path keeps following a moving
            // player.
            agent.SetDestination(target.position);
   
        }
        else {
            animator.SetFloat("SpeedPercent", 0f);
            // Stopping plus ResetPath drops the route when out of range; the chase clears isStopped
            // again.
            agent.isStopped = true;
            agent.ResetPath();
        }

        if (transform.hasChanged && distanceToTarget <= attackRange && !attackOnce)
        {
            attackOnce = true;
            // The enemy is turned squarely to the player only as a strike begins.
            transform.LookAt(target.position);
            StartCoroutine(swordAttack());
            
        }

    }

    void UpdateTarget () {
        GameObject[] players = GameObject.FindGameObjectsWithTag(enemyTag);
        float shortestDistance = Mathf.Infinity;
        GameObject closestPlayer = null;

        foreach (GameObject player in players) {
            float distance = Vector3.Distance (transform.position, player.transform.position);
            if (distance < shortestDistance) {
                shortestDistance = distance;
                // Holds the nearest distance even when that player is too far to become the
                // target, in which case the old target stays.
                distanceToTarget = distance;
                closestPlayer = player;
            }
        }
        if (closestPlayer != null && shortestDistance <= maxDistanceToTarget) {
            target = closestPlayer.transform;
        }
    }

    void PlayFootStep () {
        stepCooldown -= Time.deltaTime;

        if (stepCooldown < 0f && animator.GetFloat("SpeedPercent") <= 0.5f && animator.GetFloat("SpeedPercent") >= 0f) {
            audioSource.pitch = 1f + UnityEngine.Random.Range(-0.2f, 0.2f);
            audioSource.PlayOneShot(footStepSFX);
            stepCooldown = 0.5f;
        }
        if (stepCooldown < 0f && animator.GetFloat("SpeedPercent") > 0.5) {
            audioSource.pitch = 1f + UnityEngine.Random.Range(-0.2f, 0.2f);
            audioSource.PlayOneShot(footStepSFX);
            stepCooldown = 0.3f;
        }
    }
    

    IEnumerator swordAttack () {
        animator.SetTrigger("Strike");
        yield return new WaitForSeconds(1f);
        attackOnce = false;
    }

    /// <summary>
    /// Opens the hitbox and closes it 0.2 s later, so no separate stop call is needed as with
    /// SwordStrike.
    /// </summary>
    public void DHhit () {
        swordHB.enabled = true;
        StartCoroutine(SwordStrikeStopAfterDelay());

    }

    public void SwordStrike () {
        swordHB.enabled = true;
    }
    public void SwordStrikeStop () {
        swordHB.enabled = false;
    }

    IEnumerator SwordStrikeStopAfterDelay () {
        yield return new WaitForSeconds(0.2f);
        swordHB.enabled = false;
    }

    void Shoot () {
      animator.SetTrigger("Shoot");
    }

    public void ShootyBoy () {
        
        audioSource.PlayOneShot(gunShotSFX);
         Rigidbody bullet = Instantiate(bulletPrefab, bulletSpawn.transform.position, bulletSpawn.transform.rotation );
            // TransformDirection gives a world vector of length 100 along the spawn point's
            // forward, unaffected by its scale; as an impulse it changes the bullet's velocity by
            // 100 divided by its mass.
            bullet.AddForce(bulletSpawn.TransformDirection(Vector3.forward * 100), ForceMode.Impulse);
            // Each bullet is scheduled for removal two seconds after it is fired.
            Destroy(bullet.gameObject,2.0f);
    }
}
