/*
 * Inspector data for one item: id, icon, price and a hidden status starting locked.
 */
using UnityEngine;

public class InventoryItem : MonoBehaviour {

    public string id;
    public Transform icon;

    public int price = 100;

    [HideInInspector]
    public string status = "locked";

}
