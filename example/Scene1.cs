/*
 * Builds the objects that the scene-1 scripts find at their first frame. Game.Start registers
 * Build for index 1, and each LoadScene runs it again, so every object and field, including the
 * buttons table, is replaced on each load. One canvas carries the case, inventory, achievement and
 * pause scripts, and their panels and fields are wired here. Templates go under the inactive
 * Assets root, so Find and the frame loop skip them until a copy is made. The scripts' data (two
 * cases of five levels, five achievements and three sounds) is filled in before the following
 * frame runs any Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 1 as the editor's scene holds it: the canvas with the game's scripts and buttons, the camera
/// with the sounds, and the templates (prefabs), kept under an inactive object so that they are assets
/// and not part of the running scene.
/// </summary>
public static class Scene1
{
    /// <summary>The button a player presses for each command.</summary>
    public static Dictionary<string, GameObject> buttons;

    /// <summary>
    /// Sprite names of the five level templates, in level order 0 to 4; the same index picks the
    /// case list of that level below.
    /// </summary>
    static readonly string[] levels = { "blue", "purple", "pink", "red", "yellow" };
    /// <summary>
    /// Weapon names per level; each case gets every entry with its own name in front, so levels 3
    /// and 4 hold one item each and the lower levels two.
    /// </summary>
    static readonly string[][] weapons = { new[] { "Pistol", "SMG" }, new[] { "Rifle", "Shotgun" }, new[] { "Sniper", "Carbine" }, new[] { "Knife" }, new[] { "Gloves" } };
    /// <summary>
    /// The order here matches the saved counters achievement0 to achievement4 that the tests set
    /// and read; Opener and Collector both count opened cases.
    /// </summary>
    static readonly (string name, string description, int target)[] achievements = {
        ("Opener", "Open 10 cases", 10), ("Golden", "Get a yellow item", 1), ("Blue", "Get 20 blue items", 20),
        ("Red", "Get 3 red items", 3), ("Collector", "Open 100 cases", 100) };

    static GameObject Make(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name);
        // A null parent makes a root object, which Scene.GetRootGameObjects lists and Game.Shown
        // walks from.
        gameObject.transform.SetParent(parent?.transform);
        return gameObject;
    }

    /// <summary>
    /// Creates the object and its one component in a single call; new() is needed because the
    /// stub's AddComponent constructs the component itself.
    /// </summary>
    static T Make<T>(string name, GameObject parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

    static Text Label(string name, GameObject parent, string text)
    {
        Text label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Image Picture(string name, GameObject parent, string sprite)
    {
        Image image = Make<Image>(name, parent);
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    /// <summary>
    /// Records the label's object under its command word, replacing any entry from an earlier
    /// build, and returns it so the pause fields can hold it; the object is named by its label,
    /// e.g. Cancel.
    /// </summary>
    static GameObject Button(string command, GameObject parent, string text) => (buttons[command] = Label(text, parent, text).gameObject);

    public static void Build()
    {
        // A fresh table on each build, so Game.Command never checks a button left from the
        // previous scene.
        buttons = new Dictionary<string, GameObject>();
        GameObject canvas = Make("Canvas", null);
        GameObject assets = Make("Assets", null);
        // Inactive root: nothing under it is activeInHierarchy, so it gets no Start or Update and
        // Find cannot reach it. Copies made with Instantiate become active roots, because Copy
        // keeps each object's own activeSelf.
        assets.SetActive(false);

        CasesSort cases = canvas.AddComponent<CasesSort>();
        for (int c = 0; c < 2; c++) {
            string caseName = c == 0 ? "Dawn" : "Dusk";
            // The case and key pictures are named after the case, which is how the screen dump
            // shows them, e.g. [Dawn key].
            CasesSort.Case box = new CasesSort.Case { caseName = caseName, caseImage = new Sprite { name = caseName + " case" }, caseKeyImage = new Sprite { name = caseName + " key" } };
            List<CasesSort.Item>[] lists = { box.caseWeaponBlue, box.caseWeaponPurple, box.caseWeaponPink, box.caseWeaponRed, box.caseWeaponYellow };
            // Item price = (case number + 1) × (10 × level² + 0.5 + place in its level list), the
            // count being read before the item is added. Dawn Knife: 1 × (90 + 0.5 + 0) = 90.5;
            // Dusk SMG: 2 × (0 + 0.5 + 1) = 3.
            for (int l = 0; l < 5; l++)
                foreach (string weapon in weapons[l])
                    lists[l].Add(new CasesSort.Item { itemName = caseName + " " + weapon, itemPrice = (c + 1) * (l * l * 10 + 0.5f + lists[l].Count), itemSprite = new Sprite { name = caseName + " " + weapon } });
            cases.casesList.Add(box);
        }
        cases.caseViewPanel = Make("Cases", canvas);
        cases.caseContent = Make("Content", cases.caseViewPanel);
        // The card template that is copied once per case; the tests see its Name, Image, Keys, Key
        // and Open children filled on each copy.
        cases.casePrefab = Make("Case", assets);
        cases.caseName = Label("Name", cases.casePrefab, "");
        cases.caseImg = Make<Image>("Image", cases.casePrefab);
        cases.caseKeyCount = Label("Keys", cases.casePrefab, "");
        cases.caseKeyImg = Make<Image>("Key", cases.casePrefab);
        cases.OpenButton = Label("Open", cases.casePrefab, "Open").gameObject;
        cases.OpenButton.AddComponent<ButtonId>().cs = cases;

        cases.caseRandomPanel = Make("Roll", canvas);
        cases.rollPanel = Make("Strip", cases.caseRandomPanel);
        // Each strip item parented here is placed 105 to the right of the last one. Level boxes
        // are 100 wide, so neighbouring boxes leave a gap of 5, and a point lies within at most
        // one box.
        cases.rollPanel.AddComponent<HorizontalLayoutGroup>().spacing = 105;
        cases.lineChecker = Make("Checker", cases.caseRandomPanel);
        // Sits 100 below the strip's row, at x 0 of the roll panel.
        cases.lineChecker.transform.localPosition = new Vector3(0, -100, 0);
        Button("cancel", cases.caseRandomPanel, "Cancel");
        cases.WeaponLevelPrefabs = new GameObject[5];
        cases.weaponImages = new Image[5];
        for (int l = 0; l < 5; l++) {
            // One template per level: its picture is named by the level colour, a 100 by 100 box
            // lets Physics2D.Raycast hit it, and a Weapon image child holds the item picture.
            cases.WeaponLevelPrefabs[l] = Picture("Level" + l, assets, levels[l]).gameObject;
            cases.WeaponLevelPrefabs[l].AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
            cases.weaponImages[l] = Make<Image>("Weapon", cases.WeaponLevelPrefabs[l]);
        }

        // The ok, take and sell buttons are children of their panels, so Game.Command refuses
        // those commands while the panel is inactive.
        cases.KeyMessagePanel = Make("KeyMessage", canvas);
        Label("Text", cases.KeyMessagePanel, "No keys left for this case");
        Button("ok", cases.KeyMessagePanel, "OK");
        cases.dropedWeaponPanel = Make("Drop", canvas);
        cases.dropedWeaponImage = Make<Image>("Image", cases.dropedWeaponPanel);
        cases.droppedWeaponPrice = Label("Price", cases.dropedWeaponPanel, "");
        Button("take", cases.dropedWeaponPanel, "Take");
        cases.sellPanel = Make("Sell", canvas);
        cases.nameSell = Label("Name", cases.sellPanel, "");
        cases.spriteSell = Make<Image>("Image", cases.sellPanel);
        cases.priceSell = Label("Price", cases.sellPanel, "");
        Button("sell", cases.sellPanel, "Sell");

        Inventory inventory = canvas.AddComponent<Inventory>();
        inventory.canvas = canvas.transform;
        inventory.casesSort = cases;
        inventory.inventorySlots = Make("Slots", canvas);
        inventory.slotPrefab = Make("Slot", assets);
        inventory.slotPrefab.AddComponent<BoxCollider>();
        inventory.slotPrefab.AddComponent<Slot>();
        inventory.itemPrefab = Make("Item", assets);
        // The Item tag lets the tests gather every item copy with FindGameObjectsWithTag.
        inventory.itemPrefab.tag = "Item";
        inventory.itemPrefab.AddComponent<Item>();
        inventory.itemPrefab.AddComponent<Image>();
        inventory.itemPrefab.AddComponent<BoxCollider>();
        // The Count child shows the stack size of an item, e.g. 1 and 2 for two equal saved items.
        Label("Count", inventory.itemPrefab, "");

        Achievement achievement = canvas.AddComponent<Achievement>();
        achievement.achievementContent = Make("Achievements", canvas);
        achievement.achievementPrefab = Make("Achievement", assets);
        achievement.achievementName = Label("Name", achievement.achievementPrefab, "");
        achievement.achievementDescription = Label("Description", achievement.achievementPrefab, "");
        achievement.achievementImage = Make<Image>("Image", achievement.achievementPrefab);
        // Bar and Done are Images, so the screen dump shows the bar's fill when it is below 1 and
        // shows the done mark only while its Image is enabled.
        achievement.achievementProgress = Picture("Bar", achievement.achievementPrefab, "bar");
        achievement.achievementCompleted = Picture("Done", achievement.achievementPrefab, "done");
        achievement.progressText = Label("Progress", achievement.achievementPrefab, "");
        foreach ((string name, string description, int target) in achievements)
            achievement.achievement.Add(new Achievement.achiev { achievName = name, achievDescription = description, achievImage = new Sprite { name = name }, forCompleteCount = target });

        GamePauseCtr pause = canvas.AddComponent<GamePauseCtr>();
        pause.PauseBtn = Button("pause", canvas, "Pause");
        pause.PausePanel = Make("PausePanel", canvas);
        // The pause panel starts hidden, so continue and menu are refused until pause is pressed;
        // the menu panel starts shown, so start and quit are accepted.
        pause.PausePanel.SetActive(false);
        Button("continue", pause.PausePanel, "Continue");
        pause.menuBtn = Button("menu", pause.PausePanel, "Menu");
        // A single menu panel object is shared by the pause script and the case script.
        pause.MenuPanel = cases.MenuPanel = Make("MenuPanel", canvas);
        pause.Paly = Button("start", pause.MenuPanel, "Start");
        pause.Quit = Button("quit", pause.MenuPanel, "Quit");

        GameObject camera = Make("Main Camera", null);
        // The stub's Camera.main finds its camera through this tag.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        AudiosManager audios = camera.AddComponent<AudiosManager>();
        // This order fixes the musicClips indices: 0 OpenCase, 1 Roll, 2 Info.
        foreach (string sound in new[] { "OpenCase", "Roll", "Info" })
            audios.musicClips.Add(new AudiosManager.SoundGroup { soundName = sound, audioClip = new AudioClip { name = sound } });
    }
}
