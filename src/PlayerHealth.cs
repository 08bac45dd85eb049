/*
 * Keeps the player's health, regenerating it over time and taking 20 per "EHB" trigger hit at most
 * once a second; at zero it loads scene 0 and clears the saved kills and page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour
{
    public float maxHealth = 100f;
    public float curHealth = 100f;

    public float regen = 3f;

    private AudioSource audioSource;
    public AudioClip hitSFX;
    private Animator animator;

    public Slider healthBar;

    private bool takeDmgOnce;

    private LevelLoader level;

    private HighScore score;
    // Start is called before the first frame update
    void Start()
    {
        score = GameObject.Find("HighScoreManager").GetComponent<HighScore>();
        audioSource = this.gameObject.GetComponent<AudioSource>();
        animator = this.gameObject.GetComponent<Animator>();
        healthBar.value = curHealth / maxHealth;
        level = GameObject.Find("LevelManager").GetComponent<LevelLoader>();
    }

    // Update is called once per frame
    void Update()
    {

        if (curHealth < maxHealth && curHealth > 0f) {
            // At 3 per second, health climbs from 60 to 100 in about 13 s; regen stops at zero, so
            // death is not undone.
            curHealth += regen * Time.deltaTime;
            healthBar.value = curHealth / maxHealth;
        }
        
        if (curHealth >= maxHealth) {
            curHealth = maxHealth;
        }

        // With regen stopped, this branch runs every frame until the scene changes.
        if (curHealth <= 0f) {
           level.LoadLevel(0);

           score.ResetScore();
        
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "EHB") {
            audioSource.PlayOneShot(hitSFX, 0.7f);
            // The hit sound plays on every contact, but damage waits until clearDamageTaken
            // reopens the window after one second.
            if (!takeDmgOnce){
                takeDmgOnce = true;
                curHealth -= 20;
                healthBar.value = curHealth / maxHealth;
                StartCoroutine(clearDamageTaken());
            }
            animator.SetTrigger("Hit");
        }
    }

    IEnumerator clearDamageTaken () {
        yield return new WaitForSeconds(1f);
        takeDmgOnce = false;
    }
}
