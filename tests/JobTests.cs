/*
 * Each test seeds PlayerPrefs as a returning player would, calls Game.Start to build scene 1 and
 * run its first frame, and then drives the scene with the command lines the console host accepts.
 * It checks saved values, the screen dump from Game.Shown, objects found by name and the sound
 * lines written to the captured console. Objects are fetched again through the canvas after each
 * step, because scene loads replace them. PlayerPrefs, the scene and Console.Out are static, so
 * the tests run one at a time and each starts from cleared values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of shared/JOBS.md, each through scene 1 as the example builds it and the inputs it passes on.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Set as Console.Out in the constructor, so everything the host and the stubs print, such as
    /// sounds and Android calls, can be searched afterwards.
    /// </summary>
    readonly StringWriter console = new StringWriter();

    public JobTests()
    {
        // xUnit makes a new instance per test, so the saved values are cleared here before each
        // test; the assembly attribute above keeps tests from sharing this static state at the
        // same time.
        PlayerPrefs.DeleteAll();
        Console.SetOut(console);
    }

    /// <summary>
    /// Looked up on each use and never cached, because every Game.Start and scene load builds new
    /// objects and marks the old ones destroyed.
    /// </summary>
    static CasesSort Cases => GameObject.Find("Canvas").GetComponent<CasesSort>();
    static Inventory Inventory => GameObject.Find("Canvas").GetComponent<Inventory>();
    static Transform Slot(int number) => Inventory.slots[number].transform;
    /// <summary>
    /// One entry per dump line, so Assert.Contains matches whole lines such as Canvas/Sell/Price:
    /// 90.50 $.
    /// </summary>
    static string[] Screen => Game.Shown().Split('\n');

    static void Run(params string[] commands)
    {
        foreach (string command in commands) Game.Command(command);
    }

    // A returning player's saved inventory.
    static void Saved(params string[] ids)
    {
        // Uses the game's own keys: item i's id under InvId plus i and the total under inv_count.
        // An id reads case-level-index, and e-e-e marks a sold item.
        for (int i = 0; i < ids.Length; i++) PlayerPrefs.SetString("InvId" + i, ids[i]);
        PlayerPrefs.SetInt("inv_count", ids.Length);
    }

    static List<CasesSort.Item> Level(int caseId, int level)
    {
        CasesSort.Case box = Cases.casesList[caseId];
        // Index 0 to 4 runs from blue to yellow, the order of the case's lists in Scene1.
        return new[] { box.caseWeaponBlue, box.caseWeaponPurple, box.caseWeaponPink, box.caseWeaponRed, box.caseWeaponYellow }[level];
    }

    // The strip item whose box (100 wide) the line checker sits under.
    static Transform UnderChecker()
    {
        float x = Cases.lineChecker.transform.position.x;
        Transform strip = Cases.rollPanel.transform;
        // An item counts as under the checker when its centre is within 50, half its box. Items
        // sit 105 apart, so at most one qualifies, and SingleOrDefault returns it or null.
        return Enumerable.Range(0, strip.childCount).Select(strip.GetChild).SingleOrDefault(item => Math.Abs(item.position.x - x) <= 50);
    }

    /// <summary>
    /// Counts the lines AudioSource.PlayClipAtPoint writes for that clip; the trailing space stops
    /// one clip name from matching a longer one.
    /// </summary>
    int Played(string sound) => console.ToString().Split('\n').Count(line => line.StartsWith("sound: " + sound + " "));

    [Fact]
    public void CaseListShowsACardForEachCase()
    {
        // Case 1 gets one saved key and case 0 none. The screen then shows 3 keys for the unsaved
        // case and 1 for the saved one, and each Open button is named by its case index.
        PlayerPrefs.SetInt("key1", 1);
        Game.Start();
        string[] screen = Screen;
        foreach (string line in new[] {
            "Canvas/Cases/Content/Case(Clone)[0]/Name: Dawn武器箱", "Canvas/Cases/Content/Case(Clone)[0]/Image: [Dawn case]",
            "Canvas/Cases/Content/Case(Clone)[0]/Keys: 3", "Canvas/Cases/Content/Case(Clone)[0]/Key: [Dawn key]",
            "Canvas/Cases/Content/Case(Clone)[0]/0: Open", "Canvas/Cases/Content/Case(Clone)[1]/Keys: 1", "Canvas/Cases/Content/Case(Clone)[1]/1: Open" })
            Assert.Contains(line, screen);
        Assert.Equal(new[] { "blue", "purple", "pink", "red", "yellow" }, Cases.weaponImages.Select(image => image.sprite.name));
    }

    [Fact]
    public void OpeningSpendsAKeyAndFillsTheStripOrShowsTheKeyMessage()
    {
        PlayerPrefs.SetInt("key1", 0);
        Game.Start();
        // From the 3 keys shown for an unsaved case, opening leaves 2 and raises counters 0 and 4
        // (Opener and Collector) to 1.
        Run("open 0");
        Assert.Equal(2, PlayerPrefs.GetInt("key0"));
        Assert.Equal(1, PlayerPrefs.GetInt("achievement0"));
        Assert.Equal(1, PlayerPrefs.GetInt("achievement4"));
        Assert.True(Cases.caseRandomPanel.activeInHierarchy);
        Transform strip = Cases.rollPanel.transform;
        Assert.Equal(50, strip.childCount);
        for (int i = 0; i < 50; i++) {
            // Each strip item is named case-level-index; the parts are checked against case 0 and
            // the length of that level's list.
            int[] id = strip.GetChild(i).name.Split('-').Select(int.Parse).ToArray();
            Assert.Equal(0, id[0]);
            Assert.InRange(id[2], 0, Level(0, id[1]).Count - 1);
        }

        // Cancel reloads the scene. Case 1, with no key left, then shows the key message instead
        // of a roll, plays Info once, and spends and counts nothing.
        Run("cancel", "open 1");
        Assert.True(Cases.KeyMessagePanel.activeInHierarchy);
        Assert.False(Cases.caseViewPanel.activeSelf);
        Assert.Equal(1, Played("Info"));
        Assert.Equal(0, PlayerPrefs.GetInt("key1"));
        Assert.Equal(1, PlayerPrefs.GetInt("achievement0"));
    }

    [Fact]
    public void OkClosesTheKeyMessage()
    {
        PlayerPrefs.SetInt("key0", 0);
        Game.Start();
        Run("open 0", "ok");
        Assert.False(Cases.KeyMessagePanel.activeSelf);
    }

    [Fact]
    public void RollSlowsDownAndStopsOnAnItem()
    {
        Game.Start();
        // wait 20 runs 1199 frames in its loop plus the one every command ends with: 1200 frames
        // of 1/60 s, 20 seconds, long enough for the roll to stop.
        Run("open 0", "wait 20");
        Assert.True(Played("Roll") > 1);
        // A stopped roll leaves the static rollSpeed at 0.
        Assert.Equal(0, CasesSort.rollSpeed);
        Transform drop = UnderChecker();
        Assert.NotNull(drop);
        int[] id = drop.name.Split('-').Select(int.Parse).ToArray();
        Assert.True(Cases.dropedWeaponPanel.activeSelf);
        Assert.Equal(drop.GetComponent<Image>().sprite, Cases.dropedWeaponImage.sprite);
        // The price text is the item's price with two decimals followed by " $".
        Assert.Equal(Level(0, id[1])[id[2]].itemPrice.ToString("f2") + " $", Cases.droppedWeaponPrice.text);
        Assert.Equal(1, Played("OpenCase"));
        Assert.Equal(1, PlayerPrefs.GetInt("CasesAll"));

        // The settled drop is counted once.
        Run("wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("CasesAll"));
        Assert.Equal(1, Played("OpenCase"));
    }

    [Fact]
    public void EachDropLevelShowsItsPriceAndRaisesItsOwnCounter()
    {
        // For each drop level, the achievement counter (1 to 3) it raises, or -1 for none: blue
        // raises 2 (20 blue items), red raises 3 (3 red items), yellow raises 1 (a yellow item),
        // and purple and pink raise none.
        int[] counter = { 2, -1, -1, 3, 1 };
        for (int level = 0; level < 5; level++) {
            PlayerPrefs.DeleteAll();
            Game.Start();
            // Case 1 (Dusk) is opened with the saved values cleared each round, so every counter
            // starts at 0.
            Run("open 1");
            Transform strip = Cases.rollPanel.transform;
            // Renaming every strip item to item 0 of the level makes that item the drop wherever
            // the strip stops, since the expected price shows the drop is read from the name.
            for (int i = 0; i < strip.childCount; i++) strip.GetChild(i).name = "1-" + level + "-0";
            Run("wait 20");
            // Dusk doubles prices: item 0 of level l costs 2 × (10 l² + 0.5), e.g. 1.00 $ for blue
            // and 321.00 $ for yellow.
            Assert.Equal(Level(1, level)[0].itemPrice.ToString("f2") + " $", Cases.droppedWeaponPrice.text);
            for (int c = 1; c <= 3; c++)
                Assert.Equal(counter[level] == c ? 1 : 0, PlayerPrefs.GetInt("achievement" + c));
        }
    }

    [Fact]
    public void TakeSavesTheDropUnderTheNextNumber()
    {
        // With one item saved, the drop is saved as InvId1, inv_count becomes 2 and the item
        // appears in slot 1.
        Saved("1-0-0");
        Game.Start();
        Run("open 0", "wait 20");
        string dropped = UnderChecker().name;
        Run("take");
        Assert.Equal(dropped, PlayerPrefs.GetString("InvId1"));
        Assert.Equal(2, PlayerPrefs.GetInt("inv_count"));
        Assert.True(Cases.caseViewPanel.activeInHierarchy);
        Assert.Equal(dropped, Slot(1).GetChild(0).name);
    }

    [Fact]
    public void CancelRebuildsTheSceneWithTheKeySpent()
    {
        Game.Start();
        // Cancelling one second into the roll returns to the case list, with case 1 down from 3
        // keys to 2 and nothing saved to the inventory.
        Run("open 1", "wait 1", "cancel");
        Assert.True(Cases.caseViewPanel.activeInHierarchy);
        Assert.False(Cases.caseRandomPanel.activeSelf);
        Assert.Contains("Canvas/Cases/Content/Case(Clone)[1]/Keys: 2", Screen);
        Assert.Equal(0, PlayerPrefs.GetInt("inv_count"));
        Assert.False(PlayerPrefs.HasKey("InvId0"));
    }

    [Fact]
    public void InventoryStacksEqualItemsAndLeavesSoldOnesOut()
    {
        // The two equal ids stack in slot 0 with count texts 1 and 2, and the sold e-e-e makes no
        // object. So 1-4-0, Dusk Gloves, takes slot 1, slot 2 stays empty, and 4 saved ids give 80
        // slots.
        Saved("0-1-0", "0-1-0", "e-e-e", "1-4-0");
        Game.Start();
        Assert.Equal(80, Inventory.slots.Count);
        Assert.Equal(new[] { "1", "2" }, new[] { 0, 1 }.Select(i => Slot(0).GetChild(i).GetChild(0).GetComponent<Text>().text));
        Assert.Equal("1-4-0", Slot(1).GetChild(0).name);
        Assert.Equal("Dusk Gloves", Slot(1).GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal(0, Slot(2).childCount);
        Assert.Null(GameObject.Find("e-e-e"));

        // An item whose height reaches zero is restored to a full scale.
        Transform item = Slot(1).GetChild(0);
        // With the height set to zero, one frame later the scale is back to 1 on every axis.
        item.localScale = new Vector3(1, 0, 1);
        Game.Frame();
        Assert.Equal((1f, 1f, 1f), (item.localScale.x, item.localScale.y, item.localScale.z));
    }

    [Fact]
    public void SlotCountFollowsTheItemsEverSaved()
    {
        // Pairs of saved count and slot count: 49 gives 80, both 50 and 149 give 100, 150 gives
        // 300 and 350 gives 500; sold ids (e-e-e) still count.
        foreach ((int saved, int slots) in new[] { (49, 80), (50, 100), (149, 100), (150, 300), (350, 500) }) {
            PlayerPrefs.DeleteAll();
            Saved(Enumerable.Repeat("e-e-e", saved).ToArray());
            Game.Start();
            Assert.Equal(slots, Inventory.slots.Count);
        }
    }

    [Fact]
    public void SortShowsOnlyFilledSlotsOfTheLevel()
    {
        Saved("0-0-0", "0-4-0");
        Game.Start();
        // Sort 4 (yellow) hides slot 0 with its blue item and keeps both slot 1 (yellow) and the
        // empty slot 2 shown; sort 0 does the reverse for the filled slots; -1 shows every slot.
        Run("sort 4");
        Assert.Equal(new[] { false, true, true }, new[] { 0, 1, 2 }.Select(i => Slot(i).gameObject.activeSelf));
        Run("sort 0");
        Assert.Equal(new[] { true, false, true }, new[] { 0, 1, 2 }.Select(i => Slot(i).gameObject.activeSelf));
        Run("sort -1");
        Assert.All(Inventory.slots, slot => Assert.True(slot.activeSelf));
    }

    [Fact]
    public void DragMovesSwapsOrPutsBack()
    {
        // Five ids fill slots 0 to 3, the two 0-3-0 stacking in slot 3, so slots 4 and 5 are
        // empty.
        Saved("0-0-0", "0-1-0", "0-2-0", "0-3-0", "0-3-0");
        Game.Start();
        // Dropped on empty slot 5 the item moves; between filled slots 1 and 2 the items swap;
        // released over no slot (-1) the item goes back.
        Run("drag 0 5");
        Assert.Equal(0, Slot(0).childCount);
        Assert.Equal("0-0-0", Slot(5).GetChild(0).name);

        Run("drag 1 2");
        Assert.Equal("0-2-0", Slot(1).GetChild(0).name);
        Assert.Equal("0-1-0", Slot(2).GetChild(0).name);

        Run("drag 2 -1");
        Assert.Equal("0-1-0", Slot(2).GetChild(0).name);
        // One item of a stack goes back to the stack.
        Run("drag 3 -1");
        Assert.Equal(2, Slot(3).childCount);
        // After the drags, every item's collider is enabled again.
        Assert.All(GameObject.FindGameObjectsWithTag("Item"), item => Assert.True(item.GetComponent<Collider>().enabled));
    }

    [Fact]
    public void SellingMarksTheItemSoldAndPaysItsPrice()
    {
        Saved("0-3-0", "1-0-1");
        Game.Start();
        // Slot 0 holds Dawn Knife, level 3 of case 0, priced 1 × (90 + 0.5) = 90.50 $.
        Run("item 0");
        foreach (string line in new[] { "Canvas/Sell/Name: Dawn Knife", "Canvas/Sell/Image: [Dawn Knife]", "Canvas/Sell/Price: 90.50 $" })
            Assert.Contains(line, Screen);
        // Selling rewrites the saved id as e-e-e, adds the price to Balance, destroys the item and
        // hides the panel.
        Run("sell");
        Assert.Equal("e-e-e", PlayerPrefs.GetString("InvId0"));
        Assert.Equal(90.5f, PlayerPrefs.GetFloat("Balance"));
        Assert.Null(GameObject.Find("0-3-0"));
        Assert.False(Cases.sellPanel.activeSelf);

        // Once the saved id under that number has changed, selling changes nothing.
        Run("item 0");
        // For the click to reopen the sell panel, slot 0 must hold the remaining item, saved as
        // InvId1. Overwriting that id makes the sell below refuse, leaving the id, the balance and
        // the panel as they were.
        PlayerPrefs.SetString("InvId1", "1-0-0");
        Run("sell");
        Assert.Equal("1-0-0", PlayerPrefs.GetString("InvId1"));
        Assert.Equal(90.5f, PlayerPrefs.GetFloat("Balance"));
        Assert.True(Cases.sellPanel.activeSelf);
    }

    [Fact]
    public void AchievementsShowProgressOrTheDoneMark()
    {
        // Counter 0 at 5 of 10 shows a half bar. Counter 1 at 1 of 1 and counter 3 at 4 of 3 show
        // the done mark and an empty progress text; the full bar prints without a fill number,
        // because the dump leaves out a fill of 1.
        PlayerPrefs.SetInt("achievement0", 5);
        PlayerPrefs.SetInt("achievement1", 1);
        PlayerPrefs.SetInt("achievement3", 4);
        Game.Start();
        // Card [i] is the i-th child of the list, in Scene1's achievement order.
        string card = "Canvas/Achievements/Achievement(Clone)";
        string[] screen = Screen;
        foreach (string line in new[] { card + "[0]/Progress: 5 / 10", card + "[0]/Bar: [bar] 0.5", card + "[1]/Bar: [bar]", card + "[1]/Done: [done]", card + "[1]/Progress: ", card + "[3]/Done: [done]" })
            Assert.Contains(line, screen);
        Assert.DoesNotContain(card + "[0]/Done: [done]", screen);

        Achievement achievement = GameObject.Find("Canvas").GetComponent<Achievement>();
        // The script's progress fields keep the raw ratio: 150 of 100 gives a fill of 1.5 with the
        // done mark, and 50 of 100 gives 0.5 without it.
        PlayerPrefs.SetInt("achievement4", 150);
        Run("achievements");
        Assert.Equal(("150 / 100", 1.5f, true), (achievement.progressText.text, achievement.achievementProgress.fillAmount, achievement.achievementCompleted.enabled));
        PlayerPrefs.SetInt("achievement4", 50);
        Run("achievements");
        Assert.Equal(("50 / 100", 0.5f, false), (achievement.progressText.text, achievement.achievementProgress.fillAmount, achievement.achievementCompleted.enabled));
    }

    [Fact]
    public void SoundsPlayAtTheirVolumeUnlessMuted()
    {
        Game.Start();
        // The camera size for the 1080 × 1920 screen that Game.Start sets.
        Assert.Equal(1973, Camera.main.orthographicSize);
        // Clip 2 is Info in Scene1's order; the stub prints the clip name and the volume passed,
        // here 0.5.
        AudiosManager.instance.musicClips[2].volume = 0.5f;
        AudiosManager.instance.PlayingSound("Info");
        Assert.Contains("sound: Info 0.5", console.ToString());
        // With iMute set, nothing is printed for the clip.
        AudiosManager.instance.iMute = true;
        AudiosManager.instance.PlayingSound("Roll");
        Assert.Equal(0, Played("Roll"));
    }

    [Fact]
    public void PauseStopsTimeAndTheMenuLeadsToQuit()
    {
        Game.Start();
        Run("open 0", "pause");
        // The Android stub prints the static field's name and the method, here
        // currentActivity.adPause().
        Assert.Contains("currentActivity.adPause()", console.ToString());
        Assert.True(GameObject.Find("PausePanel") != null);
        // While paused, a second of frames leaves the strip where it was; after continue, the same
        // wait moves it.
        float x = Cases.rollPanel.transform.localPosition.x;
        Run("wait 1");
        Assert.Equal(x, Cases.rollPanel.transform.localPosition.x);

        Run("continue", "wait 1");
        Assert.Null(GameObject.Find("PausePanel"));
        Assert.NotEqual(x, Cases.rollPanel.transform.localPosition.x);

        // menu swaps the pause panel for the menu panel; there, quit calls adQuit and start hides
        // the menu.
        Run("pause", "menu");
        Assert.Null(GameObject.Find("PausePanel"));
        Assert.NotNull(GameObject.Find("MenuPanel"));
        Run("quit");
        Assert.Contains("currentActivity.adQuit()", console.ToString());
        Run("start");
        Assert.Null(GameObject.Find("MenuPanel"));
    }
}
