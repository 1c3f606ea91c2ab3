/*
 * Shows the saved items as draggable icons in a grid of slots. Start sizes the grid from
 * inv_count. ReloadItems then reads every "InvId" entry, and SetItem turns each "case-level-index"
 * id into an icon, taking its sprite from CasesSort's case lists. Update moves the selected icon
 * with the mouse and drops it into a target slot or back into its origin, swapping with any icon
 * already there. Item scripts on the icons set selectedItem as the pointer enters and leaves.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using LitJson;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Start always replaces this value before it is used.
    /// </summary>
    private int inventorySlotCount = 40;

    [HideInInspector]
    public List<GameObject> slots = new List<GameObject>();

    public List<string> idInventory = new List<string>();

    public Transform selectedItem;

    public Transform selectedSlot;
    public Transform originalSlot;

    public Transform canvas;

    public bool canGrab;

    public GameObject inventorySlots;
    public GameObject slotPrefab;

    public GameObject itemPrefab;

    int caseId, levelId, weaponId;

    public CasesSort casesSort;

    void Start()
    {
        // Grid size follows the saved item count: under 50 gives 80 slots, 50–149 gives 100,
        // 150–349 gives 300, and 350 or more gives 500. A count of 120 yields 100 slots.
        if (PlayerPrefs.GetInt("inv_count") < 50) {
            inventorySlotCount = 80;
        } else if (PlayerPrefs.GetInt("inv_count") >= 50 && PlayerPrefs.GetInt("inv_count") < 150) {
            inventorySlotCount = 100;
        } else if (PlayerPrefs.GetInt("inv_count") >= 150 && PlayerPrefs.GetInt("inv_count") < 350) {
            inventorySlotCount = 300;
        } else if (PlayerPrefs.GetInt("inv_count") >= 350) {
            inventorySlotCount = 500;
        }

        for (int i = 0; i < inventorySlotCount ; i++)
        {
            GameObject slot = Instantiate(slotPrefab, new Vector2(0, 0), Quaternion.identity);
            slot.transform.SetParent(inventorySlots.transform);
            slot.transform.localScale = new Vector2(1,1);
            slots.Add(slot);  
        }

        ReloadItems();
    }

    public void ReloadItems() { 
        int curCount = PlayerPrefs.GetInt("inv_count");

        // Every saved entry is loaded, sold "e-e-e" entries included. When the list starts empty,
        // list index i therefore matches PlayerPrefs entry i.
        for (int i = 0; i < curCount; i++) {
            idInventory.Add(PlayerPrefs.GetString("InvId" + i));
            SetItem(idInventory[i], i);
        }
    }

    public void SetItem(string id, int number)
    {
        // Sold entries create no icon.
        if (id != "e-e-e") {
            string[] parts = id.Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries);

            int.TryParse(parts[0], out caseId);
            int.TryParse(parts[1], out levelId);
            int.TryParse(parts[2], out weaponId);

            // The fields and sprite are written on the prefab before cloning, so the clone copies
            // this item's data. The number ties the icon to its "InvId" entry for selling.
            itemPrefab.GetComponent<Item>()._id = weaponId;
            itemPrefab.GetComponent<Item>()._lvl = levelId;
            itemPrefab.GetComponent<Item>()._case = caseId;
            itemPrefab.GetComponent<Item>()._number = number;

            switch (levelId) {
                case 0:
                    itemPrefab.GetComponent<Image>().sprite = casesSort.casesList[caseId].caseWeaponBlue[weaponId].itemSprite;
                    break;
                case 1:
                    itemPrefab.GetComponent<Image>().sprite = casesSort.casesList[caseId].caseWeaponPurple[weaponId].itemSprite;
                    break;
                case 2:
                    itemPrefab.GetComponent<Image>().sprite = casesSort.casesList[caseId].caseWeaponPink[weaponId].itemSprite;
                    break;
                case 3:
                    itemPrefab.GetComponent<Image>().sprite = casesSort.casesList[caseId].caseWeaponRed[weaponId].itemSprite;
                    break;
                case 4:
                    itemPrefab.GetComponent<Image>().sprite = casesSort.casesList[caseId].caseWeaponYellow[weaponId].itemSprite;
                    break;
            }

            GameObject item = Instantiate(itemPrefab, new Vector2(0, 0), Quaternion.identity);

            // The loop does not stop at a match. The icon is reparented to each slot that is empty
            // or whose first icon has the same id, so it ends in the lowest such index, with the
            // count text from that last placement.
            for (int i = slots.Count - 1; i >= 0; i--) {
                // If slot 0 already holds one icon with this id, the new icon joins it there, and
                // a childCount of 2 gives the label "2".
                if (slots[i].transform.childCount > 0 && slots[i].transform.GetChild(0).name == id) {
                    item.transform.SetParent(slots[i].transform);
                    item.name = id;
                    item.transform.GetChild(0).GetComponent<Text>().text = slots[i].transform.childCount.ToString();
                } else if (slots[i].transform.childCount == 0) {
                    item.transform.SetParent(slots[i].transform);
                    item.name = id;
                    item.transform.GetChild(0).GetComponent<Text>().text = "1";
                }
            }
                        
            item.transform.localScale = new Vector2(1, 1);
        }
    }

    /// <summary>
    /// Level -1 shows every slot. Any other level hides occupied slots whose first icon has a
    /// different level and shows those that match, leaving empty slots as they are.
    /// </summary>
    public void SortItems(int itemLevel) {
        canGrab = false;

        if (itemLevel != -1) {
            for (int i = 0; i < slots.Count; i++) {
                if (slots[i].transform.childCount > 0) {
                    if (slots[i].transform.GetChild(0).GetComponent<Item>()._lvl != itemLevel) {
                        slots[i].SetActive(false);
                    } else {
                        slots[i].SetActive(true);
                    }
                }
            }
        } else {
            for (int i = 0; i < slots.Count; i++) {
                slots[i].SetActive(true);
            }
        }

    }

    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // selectedItem is set by Item.OnMouseEnter; a press lifts it to the canvas so it draws
            // above the slots.
            if (selectedItem != null) {
                canGrab = true;
                // Colliders on all "Item"-tagged objects are turned off while dragging and back on
                // at the drop, so other icons cannot take over selectedItem mid-drag.
                SelectedItemGrabbed(false);
                originalSlot = selectedItem.parent;
                selectedItem.SetParent(canvas);
            }
        }
        if(Input.GetMouseButton(0))
        {
            if (selectedItem != null && canGrab) {
                selectedItem.position = Input.mousePosition;                
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (selectedItem != null) {
                if (selectedSlot == null) {
                    // With no target slot the item goes back to its origin, stacked items or not.
                    selectedItem.SetParent(originalSlot);
                } else {
                    if (selectedSlot.childCount > 0) {
                        // Swap: the icon already in the target moves to the origin slot and is
                        // centred there before the dragged icon takes its place.
                        selectedSlot.GetChild(0).SetParent(originalSlot);
                        originalSlot.GetChild(originalSlot.childCount - 1).localPosition = Vector3.zero;
                        selectedItem.SetParent(selectedSlot);
                    }
                    selectedItem.SetParent(selectedSlot);
                }
                canGrab = false;
                // The icon is centred in its new parent, and canGrab and the selection are cleared
                // for the next press.
                selectedItem.localPosition = Vector3.zero;
                SelectedItemGrabbed(true);
                selectedItem = null;
            }
        }
    }

    void SelectedItemGrabbed(bool i)
    {
        GameObject[] items = GameObject.FindGameObjectsWithTag("Item");

        for (int a = 0; a < items.Length; a++)
            items[a].GetComponent<Collider>().enabled = i;
    }
}
