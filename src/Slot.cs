using UnityEngine;

/// <summary>
/// Inventory slot that tells the inventory it is under the pointer, as the place a dragged item drops.
/// </summary>
public class Slot : MonoBehaviour
{
    Inventory inventory;

    void Start()
    {
        inventory = GameObject.Find("Canvas").GetComponent<Inventory>();
    }

    void OnMouseEnter()
    {
        inventory.selectedSlot = this.transform;
    }

    void OnMouseExit()
    {
        inventory.selectedSlot = null;
    }
}
