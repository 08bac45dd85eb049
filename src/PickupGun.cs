/*
 * Shows a pistol prompt while the player stands in this trigger and, on G, equips the gun on the
 * Player object's PlayerInteract and hides this pickup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PickupGun : MonoBehaviour
{
    PlayerInteract player;
    TextMeshProUGUI instructions;
    RawImage background;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player").GetComponent<PlayerInteract>();
        instructions = this.gameObject.GetComponentInChildren<TextMeshProUGUI>();
        background = this.gameObject.GetComponentInChildren<RawImage>();
        background.enabled = false;
    }


    private void OnTriggerStay(Collider other) {
        if (other.GetComponent<Collider>().tag == "Player") {
            background.enabled = true;
            instructions.text = "Item: Pistol\nDamage: 17\nHigh instant damage\nPress G to pick up item";
            if (Input.GetKeyDown(KeyCode.G)) {
                // Blocked while any of the other three weapons is equipped, so one weapon type is
                // held at a time.
                if (!player.swordEquipped && !player.dualSwordEquipped && !player.bowEquipped) {
                    player.gunEquipped = true;
                    player.gunPrefab.SetActive(true);
                    // Deactivating also hides the prompt, since its text and image were found on
                    // this object or its children.
                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        // Leaving the trigger clears the prompt.
        if (other.GetComponent<Collider>().tag == "Player") {
            background.enabled = false;
            instructions.text = "";
        }
    }
}
