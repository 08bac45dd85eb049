using UnityEngine;


public class AddRoom : MonoBehaviour
{
    private RoomTemplates templates;
    // Start is called before the first frame update
    void Start()
    {
        // Needs one object tagged "Rooms" carrying RoomTemplates; each room registers itself once
        // on Start.
        templates = GameObject.FindGameObjectWithTag("Rooms").GetComponent<RoomTemplates>();
        templates.rooms.Add(this.gameObject);
    }
}
