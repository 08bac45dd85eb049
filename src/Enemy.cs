/*
 * Chases and strikes the nearest object tagged "Player" by turning to face it and moving its
 * transform straight forward. UpdateTarget runs every half second from Start and refreshes target
 * and distanceToTarget, which Update reads each frame to move, idle or attack. The strike
 * coroutine and the public hitbox toggles share swordHB and attackOnce, and contact with a "PHB"
 * trigger plays hit feedback.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour
{
        private Animator animator;
        private AudioSource audioSource;
        
        public AudioClip hitSFX;

        private string enemyTag = "Player";
        private Transform target;
        private float distanceToTarget;

        public AudioClip footStepSFX;
        private float stepCooldown;

        /// <summary>
        /// The ranges overlap: at a distance of 10 the enemy both walks (7 to 35) and may strike
        /// (up to 15), while at 5 it stands still and strikes.
        /// </summary>
        public float attackRange = 15f;

        
        public float minDistanceToTarget = 7f;
        public float maxDistanceToTarget = 35f;

        private bool attackOnce;

        public float movementSpeed = 12f;

        public Collider swordHB;

        public GameObject bloodVFX;
        public Transform bloodSpawn;

    // Start is called before the first frame update
    void Start()
    {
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

        transform.LookAt(target.position);

        if (distanceToTarget >= minDistanceToTarget && distanceToTarget <= maxDistanceToTarget) {
            PlayFootStep();
            animator.SetFloat("SpeedPercent", 1f);
            transform.position += transform.forward * Time.deltaTime * movementSpeed;
          
            
        }
        else {
            animator.SetFloat("SpeedPercent", 0f);
        }

        // hasChanged turns true once LookAt or movement alters the transform and is not cleared
        // here, so attackOnce is what limits strikes to one per second.
        if (transform.hasChanged && distanceToTarget <= attackRange && !attackOnce)
        {
            attackOnce = true;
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
                // Set along with shortestDistance, so after the loop it holds the nearest player's
                // distance even when that player is too far to become the target.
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

        // Only one branch can fire per call, since each pushes the cooldown above zero; with
        // SpeedPercent set to 1 while chasing, steps come every 0.3 s.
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

    private void OnTriggerStay(Collider other) {
        if (other.gameObject.tag == "PHB") {
            Debug.Log("Enemy got hit");
            audioSource.PlayOneShot(hitSFX,0.7f);
            animator.SetTrigger("Hit");
            Destroy(Instantiate(bloodVFX, bloodSpawn.position, bloodSpawn.rotation), 2f);
        }
    }

    IEnumerator swordAttack () {
        animator.SetTrigger("Strike");
        // attackOnce stays true for this second, so Update cannot restart the strike meanwhile.
        yield return new WaitForSeconds(1f);
        attackOnce = false;
    }

    public void SwordStrike () {
        swordHB.enabled = true;
    }
    public void SwordStrikeStop () {
        swordHB.enabled = false;
    }

}
