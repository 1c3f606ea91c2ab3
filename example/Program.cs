using System;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does the host's part: starts scene 1, then passes on each typed input and prints what the screen shows.
Game.Start();
Console.Write(Game.Shown());
string line;
while ((line = Console.ReadLine()) != null) {
    Console.WriteLine("> " + line);
    try {
        Game.Command(line);
    } catch (Exception e) {
        // Unity logs a script's exception and runs on.
        Console.WriteLine(e);
    }
    Console.Write(Game.Shown());
}

/// <summary>
/// Unity's part: the scene, the frames (60 a second) and the player's inputs.
/// </summary>
public static class Game
{
    static GameObject pointed;

    public static void Start()
    {
        Screen.width = 1080;
        Screen.height = 1920;
        Time.timeScale = 1;
        SceneManager.builders[1] = Scene1.Build;
        SceneManager.LoadScene(1);
        Frame();
    }

    public static void Frame() => PlayerLoop.Frame(1 / 60f);

    /// <summary>One input, as shared/JOBS.md names them, then a frame.</summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (Scene1.buttons.TryGetValue(words[0], out GameObject button) && !button.activeInHierarchy) {
            Console.WriteLine(words[0] + ": its button is not on screen");
            return;
        }
        GameObject canvas = GameObject.Find("Canvas");
        CasesSort cases = canvas.GetComponent<CasesSort>();
        Inventory inventory = canvas.GetComponent<Inventory>();
        GamePauseCtr pause = canvas.GetComponent<GamePauseCtr>();
        Transform slot = words[0] == "item" || words[0] == "drag" ? inventory.slots[int.Parse(words[1])].transform : null;
        if (slot != null && (slot.childCount == 0 || !slot.gameObject.activeInHierarchy)) {
            Console.WriteLine("no item in slot " + words[1]);
            return;
        }
        switch (words[0]) {
            case "open":
                // Each case card's open button is named by the case's index.
                ButtonId open = GameObject.Find(words[1])?.GetComponent<ButtonId>();
                if (open == null) {
                    Console.WriteLine("no open button " + words[1] + " on screen");
                    return;
                }
                open.GetId();
                break;
            case "wait":
                for (int i = 1; i < float.Parse(words[1]) * 60; i++) Frame();
                break;
            case "take": cases.ApplyButton(); break;
            case "cancel": cases.CanselButton(); break;
            case "ok": cases.BuyMoreKeys(); break;
            case "item": slot.GetChild(0).GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData()); break;
            case "sell": cases.SellThisItem(); break;
            case "sort": inventory.SortItems(int.Parse(words[1])); break;
            case "drag":
                // Over the item, pressed; over slot B (or over nothing), released.
                Point(slot.GetChild(0).gameObject);
                Input.held = true;
                Frame();
                int target = int.Parse(words[2]);
                Point(target >= 0 && target < inventory.slots.Count ? inventory.slots[target] : null);
                Input.held = false;
                break;
            case "pause": pause.GamePause(); break;
            case "continue": pause.ContinueGame(); break;
            case "menu": pause.BackMenu(); break;
            case "start": pause.startGame(); break;
            case "quit": pause.QuitGame(); break;
            case "achievements": canvas.GetComponent<Achievement>().SetUpdateAchievement(); break;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        Frame();
    }

    // The pointer moves onto the object: the mouse-over messages Unity sends.
    static void Point(GameObject gameObject)
    {
        pointed?.SendMessage("OnMouseExit");
        pointed = gameObject;
        pointed?.SendMessage("OnMouseEnter");
    }

    /// <summary>Each object shown with a Text or an enabled Image: its path and its text, or its picture and a fill below 1.</summary>
    public static string Shown()
    {
        StringBuilder shown = new StringBuilder();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            Show(root.transform, "", 0, shown);
        return shown.ToString();
    }

    // A copy of a template is shown with its place among its siblings, e.g. the inventory slot's number.
    static void Show(Transform transform, string path, int index, StringBuilder shown)
    {
        if (!transform.gameObject.activeSelf) return;
        path += transform.name + (transform.name.EndsWith("(Clone)") ? "[" + index + "]" : "");
        Text text = transform.GetComponent<Text>();
        Image image = transform.GetComponent<Image>();
        if (text != null) shown.AppendLine(path + ": " + text.text);
        if (image != null && image.enabled) shown.AppendLine(path + ": [" + image.sprite?.name + "]" + (image.fillAmount < 1 ? " " + image.fillAmount : ""));
        for (int i = 0; i < transform.childCount; i++)
            Show(transform.GetChild(i), path + "/", i, shown);
    }
}
