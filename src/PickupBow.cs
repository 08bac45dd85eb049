/*
 * Shows a bow prompt while the player stands in this trigger and, on G, equips the bow on the
 * Player object's PlayerInteract and hides this pickup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PickupBow : MonoBehaviour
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
        // Only the object tagged "Player" brings up the prompt.
        if (other.GetComponent<Collider>().tag == "Player") {
            background.enabled = true;
            instructions.text = "Item: Bow\nDamage: 15\nAim before shooting\nPress G to pick up item";
            if (Input.GetKeyDown(KeyCode.G)) {
               // Blocked while any of the other three weapons is equipped, so one weapon type is
               // held at a time.
               if (!player.swordEquipped && !player.dualSwordEquipped && !player.gunEquipped) {
                   player.bowEquipped = true;
                   player.bowPrefab.SetActive(true);
                   player.quiverPrefab.SetActive(true);
                   // Deactivating also hides the prompt, since its text and image were found on
                   // this object or its children.
                   this.gameObject.SetActive(false);
               }
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.GetComponent<Collider>().tag == "Player") {
            background.enabled = false;
            instructions.text = "";
        }
    }
}
