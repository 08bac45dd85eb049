/*
 * Carries the player's weapon state: one equipped flag and one damage value for each weapon, and
 * the weapon objects that the Dungeon setup assigns.
 */
using UnityEngine;

public class PlayerInteract : MonoBehaviour
{
    public bool gunEquipped;
    public bool swordEquipped;
    public bool dualSwordEquipped;
    public bool bowEquipped;

    public float gunDmg = 17f;
    public float swordDmg = 13f;
    public float dualDmg = 7f;
    public float bowDmg = 15f;

    public GameObject gunPrefab;
    public GameObject swordPrefab;
    public GameObject bowPrefab;
    public GameObject quiverPrefab;
    public GameObject RHDual;
    public GameObject LHDual;
}
