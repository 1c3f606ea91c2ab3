/*
 * Runs the case-opening screen. It lists each case with its key count and, when a case is opened
 * with a key, fills a strip with 50 random items. The strip then scrolls until it slows to a stop,
 * and the item under a marker line is reported. Each item is named "case-level-index", and that
 * name is the id stored in the PlayerPrefs inventory entries and read back for selling. Key
 * counts, the inventory size, a total-opened counter, the achievement counters and the balance all
 * live in PlayerPrefs. Leaving or accepting a drop reloads scene 1, which resets the screen
 * through Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;


public class CasesSort : MonoBehaviour
{
    [System.Serializable]
    public class Item{
        public string itemName;
        public float itemPrice;
        public Sprite itemSprite;
    }
    [System.Serializable]
    public class Case
    {
        public string caseName;
        public Sprite caseImage;
        public Sprite caseKeyImage;
        /// <summary>
        /// Rarity lists by level: blue is 0, purple 1, pink 2, red 3 and yellow 4. That number is
        /// the middle part of every item id.
        /// </summary>
        public List<Item> caseWeaponBlue = new List<Item>();
        public List<Item> caseWeaponPurple = new List<Item>();
        public List<Item> caseWeaponPink = new List<Item>();
        public List<Item> caseWeaponRed = new List<Item>();
        public List<Item> caseWeaponYellow = new List<Item>();
    }

    /// <summary>
    /// Indexed by level 0 to 4. weaponImages needs at least as many entries, because Start copies
    /// each prefab's sprite into the same index.
    /// </summary>
    public GameObject[] WeaponLevelPrefabs;
    public Image[] weaponImages;

    public List<Case> casesList = new List<Case>();
    public int startKeyCount = 3;

    [Header("CASE EMPTY PREFAB VALUES:")]
    public GameObject casePrefab;
    public GameObject caseContent;

    public Text caseName;
    public Image caseImg;

    public Text caseKeyCount;
    public Image caseKeyImg;

    public GameObject OpenButton;

    [Header("CASE ROLL PANEL VALUES:")]
    public GameObject caseViewPanel;
    public GameObject caseRandomPanel;
    public GameObject KeyMessagePanel;

    public GameObject rollPanel;
    public GameObject lineChecker;

    bool caseOpen;

    float rollPower;
    /// <summary>
    /// Static, and set to -590 only in Start, so each new roll starts at full speed only after the
    /// scene reloads.
    /// </summary>
    public static float rollSpeed;

    RaycastHit2D checkSprite;
    int weaponIndex;
    /// <summary>
    /// Level and item index chosen for the most recent strip slot. Both keep their values from one
    /// pass to the next.
    /// </summary>
    int dropId;

    [Header("DROPED WEAPON WINDOW:")]
    public GameObject dropedWeaponPanel;
    public Image dropedWeaponImage;

    public Text droppedWeaponPrice;

    [Header("Sell Panel:")]
    public GameObject sellPanel;
    public Text nameSell;
    public Image spriteSell;
    public Text priceSell;
    float sellPrice;
    string sellId;
    /// <summary>
    /// Inventory slot number of the item offered for sale, taken from Item._number.
    /// </summary>
    public static int sellNumber;
    
    bool soundCheck;
    string indexCheck;

    public GameObject MenuPanel;

    void Start()
    {
        if (!PlayerPrefs.HasKey("inv_count")) {
            PlayerPrefs.SetInt("inv_count", 0);
        }

        caseOpen = false;
        rollSpeed = -590;
        rollPower = 15;
        caseViewPanel.SetActive(true);
        caseRandomPanel.SetActive(false);
        KeyMessagePanel.SetActive(false);
        dropedWeaponPanel.SetActive(false);
        sellPanel.SetActive(false);
        soundCheck = false;
        
        for (int i = 0; i < casesList.Count; i++) {
            // Each case gets startKeyCount keys the first time its index is seen. Counts are
            // stored per list index, so reordering the cases moves keys between them.
            if (!PlayerPrefs.HasKey("key" + i)) {
                PlayerPrefs.SetInt("key" + i, startKeyCount);
            }
        }

        for (int i = 0; i < WeaponLevelPrefabs.Length; i++) {
            weaponImages[i].sprite = WeaponLevelPrefabs[i].GetComponent<Image>().sprite;
        }

        if (!PlayerPrefs.HasKey("CasesAll")) {
            PlayerPrefs.SetInt("CasesAll", 0);
        }
        CreateCases();
    }
    void Update()
    {
        if(caseOpen)
        {
            // Speed moves toward 0 by rollPower units per second. With a rollPower of 100 the
            // strip stops after 5.9 s, having travelled about 295 * 5.9 ≈ 1740 units to the left.
            rollSpeed = Mathf.MoveTowards(rollSpeed, 0, rollPower * Time.deltaTime);  
            rollPanel.transform.localPosition += new Vector3(rollSpeed * Time.deltaTime, 0, 0);

            // Check If Sprite
            checkSprite = Physics2D.Raycast(lineChecker.transform.position, Vector2.up);

            // The raycast from the marker straight up hits whichever strip item lies under the
            // line.
            if (checkSprite.collider != null)
            {
                if (rollSpeed == 0) {
                    // The drop is handled once: after the panel is shown, this branch is skipped
                    // for as long as the strip stays stopped.
                    if (dropedWeaponPanel.activeSelf == false) {
                        
                        dropedWeaponImage.sprite = checkSprite.collider.gameObject.GetComponent<Image>().sprite;

                        // The name has the form "case-level-index" set in CasesRandom; "0-3-2"
                        // means case 0, the red list, item 2.
                        string[] parts = checkSprite.collider.gameObject.name.Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries);
                                                                                                    
                        PlayerPrefs.SetInt("CasesAll", PlayerPrefs.GetInt("CasesAll") + 1);

                        int.TryParse(parts[0], out int c);
                        int.TryParse(parts[1], out int l);
                        int.TryParse(parts[2], out int w);

                        // Each level shows its own price. Blue drops raise achievement2, red drops
                        // achievement3 and yellow drops achievement1.
                        switch (l) {
                            case 0:
                                droppedWeaponPrice.text = casesList[c].caseWeaponBlue[w].itemPrice.ToString("f2") + " $";
                                PlayerPrefs.SetInt("achievement2", PlayerPrefs.GetInt("achievement2") + 1);
                                break;
                            case 1:
                                droppedWeaponPrice.text = casesList[c].caseWeaponPurple[w].itemPrice.ToString("f2") + " $";
                                break;
                            case 2:
                                droppedWeaponPrice.text = casesList[c].caseWeaponPink[w].itemPrice.ToString("f2") + " $";
                                break;
                            case 3:
                                droppedWeaponPrice.text = casesList[c].caseWeaponRed[w].itemPrice.ToString("f2") + " $";
                                PlayerPrefs.SetInt("achievement3", PlayerPrefs.GetInt("achievement3") + 1);
                                break;
                            case 4:
                                droppedWeaponPrice.text = casesList[c].caseWeaponYellow[w].itemPrice.ToString("f2") + " $";
                                PlayerPrefs.SetInt("achievement1", PlayerPrefs.GetInt("achievement1") + 1);
                                break;
                        }

                        AudiosManager.instance.PlayingSound("OpenCase");
                        dropedWeaponPanel.SetActive(true);
                    }
                } else {
                    // The roll sound plays once per item. indexCheck remembers the item that
                    // played it, and a different name under the line clears soundCheck so the next
                    // item can play.
                    if (soundCheck == false) {
                        AudiosManager.instance.PlayingSound("Roll");
                        indexCheck = checkSprite.collider.name;
                        soundCheck = true;
                    }
                }

                if (indexCheck != checkSprite.collider.name) {
                    soundCheck = false;
                }
            } else {
                // Stopping between items nudges the speed to a little past -10 toward 3, so the strip
                // moves on to an item.
                if (rollSpeed == 0) {
                    rollSpeed = Mathf.MoveTowards(-10, 3, rollPower * Time.deltaTime);
                }
                else if (checkSprite.collider == null) {
                    // Reached while the strip is still moving over a gap. "#" matches no item
                    // name, so the next item is treated as new.
                    indexCheck = "#";
                }
            }
        }
    }

    void CreateCases()
    {       
        for (int i = 0; i < casesList.Count; i++)
        {
            caseName.text = casesList[i].caseName + "武器箱";
            caseImg.sprite = casesList[i].caseImage;

            caseKeyImg.sprite = casesList[i].caseKeyImage;
            caseKeyCount.text = PlayerPrefs.GetInt("key" + i).ToString();

            // The open button is named with the case index before the card is cloned; ButtonId
            // parses that name back when pressed.
            OpenButton.name = i.ToString();

            GameObject caseCard = Instantiate(casePrefab, new Vector2(0, 0), Quaternion.identity);
            caseCard.transform.SetParent(caseContent.transform);
            caseCard.transform.localScale = new Vector2(1, 1);
        }
    }

    void CasesRandom(int caseID)
    {
        // Builds 50 strip items. A draw c in 0..999 picks the level: 0–500 is blue (50.1%),
        // 721–830 purple (11%), 831–950 pink (12%), 951–990 red (4%) and 991–999 yellow (0.9%).
        for (int i = 0; i < 50; i++) {
            int c = Random.Range(0,1000);
            if (c <= 500) {
                weaponIndex = 0;
                dropId = Random.Range(0, casesList[caseID].caseWeaponBlue.Count);
                weaponImages[weaponIndex].sprite = casesList[caseID].caseWeaponBlue[dropId].itemSprite;
            } else if (c > 720 && c <= 830) {
                weaponIndex = 1;
                dropId = Random.Range(0, casesList[caseID].caseWeaponPurple.Count);
                weaponImages[weaponIndex].sprite = casesList[caseID].caseWeaponPurple[dropId].itemSprite;
            } else if (c > 830 && c <= 950) {
                weaponIndex = 2;
                dropId = Random.Range(0, casesList[caseID].caseWeaponPink.Count);
                weaponImages[weaponIndex].sprite = casesList[caseID].caseWeaponPink[dropId].itemSprite;
            } else if (c > 950 && c <= 990) {
                weaponIndex = 3;
                dropId = Random.Range(0, casesList[caseID].caseWeaponRed.Count);
                weaponImages[weaponIndex].sprite = casesList[caseID].caseWeaponRed[dropId].itemSprite;
            } else if (c > 990) {
                weaponIndex = 4;
                dropId = Random.Range(0, casesList[caseID].caseWeaponYellow.Count);
                weaponImages[weaponIndex].sprite = casesList[caseID].caseWeaponYellow[dropId].itemSprite;
            }
            // For c from 501 to 720 no branch runs, so this slot repeats the level and item of the
            // previous pass (0 and 0 on a first call).
            GameObject weapon = Instantiate(WeaponLevelPrefabs[weaponIndex], new Vector2(0, 0), Quaternion.identity);
            // This name carries the id that is read back when the strip stops and stored by
            // ApplyButton.
            weapon.name = caseID + "-" + weaponIndex + "-" + dropId;
            weapon.transform.SetParent(rollPanel.transform);
            weapon.transform.localScale = new Vector2(1, 1);
        }
    }

    public void caseOpenButton(int currentCase)
    {      
        // Opening needs at least one key for this case. Opening spends that key, counts the
        // opening in achievement0 and achievement4, and picks a random deceleration of 60 to 149
        // per second.
        if (PlayerPrefs.GetInt("key" + currentCase) > 0) {
            caseRandomPanel.SetActive(true);
            caseViewPanel.SetActive(false);
            // Toggled rather than set; CanselButton toggles it back before reloading the scene.
            caseOpen = !caseOpen;
            rollPower = Random.Range(60, 150);
            PlayerPrefs.SetInt("key" + currentCase, PlayerPrefs.GetInt("key" + currentCase) - 1);

            PlayerPrefs.SetInt("achievement0", PlayerPrefs.GetInt("achievement0") + 1);
            PlayerPrefs.SetInt("achievement4", PlayerPrefs.GetInt("achievement4") + 1);

            CasesRandom(currentCase);
        } else {
            // With no keys, a message panel replaces the case list; BuyMoreKeys hides the message.
            AudiosManager.instance.PlayingSound("Info");
            KeyMessagePanel.SetActive(true);
            caseViewPanel.SetActive(false);
        }
    }

    public void CanselButton()
    {
        caseOpen = !caseOpen;
        SceneManager.LoadScene(1);
    }

    public void ApplyButton()
    {
        // Appends the stopped item's id to the next inventory entry, "InvId" plus the current
        // count, then raises the count. checkSprite still holds the last hit from Update.
        PlayerPrefs.SetString("InvId" + PlayerPrefs.GetInt("inv_count"), checkSprite.collider.name);
        PlayerPrefs.SetInt("inv_count", PlayerPrefs.GetInt("inv_count") + 1);
        CanselButton();
    }

    public void BuyMoreKeys() {
        KeyMessagePanel.SetActive(false);
    }

    /// <summary>
    /// c, l and w identify the item as in its id, and n is its inventory slot. The panel shows the
    /// name, sprite and price, and keeps the id and price for SellThisItem.
    /// </summary>
    public void SellItem(int c, int l, int w, int n) {
        sellId = c + "-" + l + "-" + w;
        switch (l) {
            case 0:
                nameSell.text = casesList[c].caseWeaponBlue[w].itemName;
                spriteSell.sprite = casesList[c].caseWeaponBlue[w].itemSprite;
                sellPrice = casesList[c].caseWeaponBlue[w].itemPrice;
                break;
            case 1:
                nameSell.text = casesList[c].caseWeaponPurple[w].itemName;
                spriteSell.sprite = casesList[c].caseWeaponPurple[w].itemSprite;
                sellPrice = casesList[c].caseWeaponPurple[w].itemPrice;
                break;
            case 2:
                nameSell.text = casesList[c].caseWeaponPink[w].itemName;
                spriteSell.sprite = casesList[c].caseWeaponPink[w].itemSprite;
                sellPrice = casesList[c].caseWeaponPink[w].itemPrice;
                break;
            case 3:
                nameSell.text = casesList[c].caseWeaponRed[w].itemName;
                spriteSell.sprite = casesList[c].caseWeaponRed[w].itemSprite;
                sellPrice = casesList[c].caseWeaponRed[w].itemPrice;
                break;
            case 4:
                nameSell.text = casesList[c].caseWeaponYellow[w].itemName;
                spriteSell.sprite = casesList[c].caseWeaponYellow[w].itemSprite;
                sellPrice = casesList[c].caseWeaponYellow[w].itemPrice;
                break;
        }
        priceSell.text = sellPrice.ToString("f2") + " $";
        sellNumber = n;
        AudiosManager.instance.PlayingSound("Info");
        sellPanel.SetActive(true);
    }

    public void SellThisItem() {
        // The sale goes through only while entry n still holds this id. The entry is then
        // overwritten with "e-e-e", which the inventory skips, so inv_count and the other entry
        // numbers stay unchanged. The price is added to Balance.
        if (sellId == PlayerPrefs.GetString("InvId" + sellNumber)) {
            PlayerPrefs.SetString("InvId" + sellNumber, "e-e-e");
            PlayerPrefs.SetFloat("Balance", PlayerPrefs.GetFloat("Balance") + sellPrice);
            sellPanel.SetActive(false);
            SceneManager.LoadScene(1);
        }
    }
}
