/*
 * Keeps a list of room objects, which starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomTemplates : MonoBehaviour
{
    public List<GameObject> rooms = new List<GameObject>();
}
