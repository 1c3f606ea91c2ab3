/*
 * Per-icon script in the inventory. It carries the item's case, level, index and slot number,
 * opens the sell panel on click, and reports pointer enter and exit to Inventory for dragging.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    CasesSort caseSort;
    Inventory inventory;

    public int _id;
    public int _lvl;
    public int _case;
    public int _number;

    void Start()
    {
        // Expects an object named "Canvas" that carries CasesSort and Inventory.
        caseSort = GameObject.Find("Canvas").GetComponent<CasesSort>();
        inventory = caseSort.GetComponent<Inventory>();
        // Icons named "e-e-e" remove themselves.
        if (this.name == "e-e-e") {
            Destroy(this.gameObject);
        }

        SKY.UIEventTriggerListener.Get(this.gameObject).onClick = (GameObject g) => {
            OnClick();
        };
    }

    void Update()
    {
        // An icon left with zero height is restored to unit scale on every frame.
        if (this.transform.localScale.y == 0) {
            this.transform.localScale = new Vector3(1, 1, 1);
        }        
    }

    void OnClick()
    {
        // Hands the stored ids to CasesSort, which shows the sell panel for this slot.
        caseSort.SellItem(_case, _lvl, _id, _number);
    }        

    void OnMouseEnter()
    {
        inventory.selectedItem = this.transform;
    }

    void OnMouseExit()
    {
        // A dragged item stays selected until it is dropped.
        if (!inventory.canGrab) {
            inventory.selectedItem = null;
        }
    }
}
