/*
 * Tracks an enemy's health and lowers it when a "PHB" trigger touches it, by the damage of
 * whichever weapon the Player object's PlayerInteract has equipped, showing the result on a child
 * slider and text. Start looks up the level loader, score keeper and player by object name, so
 * those objects must exist when it runs. Update handles death: it plays the death animation, turns
 * off EnemyNav and its sword hitbox, and counts the kill once; a boss also advances the page and
 * reloads scene index 1 after one second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class EnemyHealth : MonoBehaviour
{
    public float maxHealth = 100f;
    public float curHealth = 100f;

    private AudioSource audioSource;
    public AudioClip hitSFX;
    private Animator animator;

    private Slider healthBar;
    private TextMeshProUGUI damageTaken;

    public GameObject bloodVFX;
    public Transform bloodSpawn;
    
    public PlayerInteract player;
    private bool takeDmgOnce;

    
    private EnemyNav enemyMove;

    private HighScore score;

    private bool updateScoreOnce;

    public bool isBoss;

    private LevelLoader level;

    // Start is called before the first frame update
    void Start()
    {
        level = GameObject.Find("LevelManager").GetComponent<LevelLoader>();
        score = GameObject.Find("HighScoreManager").GetComponent<HighScore>();
        player = GameObject.Find("Player").GetComponent<PlayerInteract>();
        audioSource = this.gameObject.GetComponent<AudioSource>();
        animator = this.gameObject.GetComponent<Animator>();
        healthBar = this.gameObject.GetComponentInChildren<Slider>();
        damageTaken = this.gameObject.GetComponentInChildren<TextMeshProUGUI>();

        enemyMove = this.gameObject.GetComponent<EnemyNav>();

        damageTaken.text = "";
        healthBar.value = curHealth / maxHealth;
    }

    // Update is called once per frame
    void Update()
    {
        // Damage itself is never clamped, so health can end below zero, e.g. six hits of 17 take
        // 100 to -2.
        if (curHealth >= maxHealth) {
            curHealth = maxHealth;
        }
        if (curHealth <= 0f) {
            animator.SetInteger("Die", 1);
            enemyMove.swordHB.enabled = false;
            enemyMove.enabled = false;

            // Update keeps running after death, so this flag stops the kill count and boss reload
            // from repeating every frame.
            if (!updateScoreOnce) {
                updateScoreOnce = true;
            
            score.UpdateScore();
            if (isBoss) {
                
                score.UpdatePage();
                StartCoroutine(ResetDungeon());
            }
            }

        }
    }

    IEnumerator ResetDungeon() {
        yield return new WaitForSeconds(1f);

        level.LoadLevel(1);
    }

    /// <summary>
    /// Reopens the one-second damage window and blanks the shown number.
    /// </summary>
    IEnumerator clearDamageTaken () {
        yield return new WaitForSeconds(1f);
        takeDmgOnce = false;
        damageTaken.text = "";
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "PHB") {
            Debug.Log("Enemy got hit");
            audioSource.PlayOneShot(hitSFX,0.7f);
            animator.SetTrigger("Hit");
            Destroy(Instantiate(bloodVFX, bloodSpawn.position, bloodSpawn.rotation), 0.5f);

            // takeDmgOnce is shared by all four weapon blocks, so only one hit counts per second;
            // if several flags were set, only the first in gun, dual, sword, bow order would
            // subtract.
            if (player.gunEquipped) {
                
                if (!takeDmgOnce)
            {
                takeDmgOnce = true;
                curHealth -= player.gunDmg;
                // The bar shows the ratio, e.g. 83 of 100 gives 0.83.
                healthBar.value = curHealth / maxHealth;
                StartCoroutine(clearDamageTaken());
            }
            // The clear timer starts with the damage, so it also blanks the numbers of the
            // contacts after it.
            damageTaken.text = player.gunDmg + "";
            }

            if (player.dualSwordEquipped) {
                if (!takeDmgOnce)
            {
                takeDmgOnce = true;
                curHealth -= player.dualDmg;
                healthBar.value = curHealth / maxHealth;
                StartCoroutine(clearDamageTaken());
            }
            damageTaken.text = player.dualDmg + "";
            }

            if (player.swordEquipped) {
                if (!takeDmgOnce)
            {
                takeDmgOnce = true;
                curHealth -= player.swordDmg;
                healthBar.value = curHealth / maxHealth;
                StartCoroutine(clearDamageTaken());
            }
            damageTaken.text = player.swordDmg + "";
            }
            if (player.bowEquipped) {
                if (!takeDmgOnce)
            {
                takeDmgOnce = true;
                curHealth -= player.bowDmg;
                healthBar.value = curHealth / maxHealth;
                StartCoroutine(clearDamageTaken());
            }
           damageTaken.text = player.bowDmg + "";
            }
            
        }
    }

    
}
