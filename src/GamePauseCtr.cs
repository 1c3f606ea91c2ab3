/*
 * Controls the pause and menu panels. Pausing and quitting also call methods on the current
 * Android activity through UnityPlayer.
 */
using UnityEngine;


public class GamePauseCtr : MonoBehaviour {
    public GameObject PauseBtn;
    public GameObject menuBtn;
    public GameObject PausePanel;
    public GameObject MenuPanel;

    public GameObject Paly;
    public GameObject Quit;

    private enum scencename{
        cashe,
        main
    }

    public void Start() {
        MenuPanel.SetActive(false);
    }

    public void GamePause() {
        
        // Calls adPause on the running Android activity; the using blocks release the Java
        // references.
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity")) {
                activity.Call("adPause");
            }
        }
        // A time scale of 0 halts everything driven by Time.deltaTime until ContinueGame sets it
        // back to 1.
        Time.timeScale = 0;
        PausePanel.SetActive(true);
    }

    public void ContinueGame() {
        Time.timeScale = 1;
        PausePanel.SetActive(false);
    }

    public void BackMenu() {
        // Switches panels but leaves Time.timeScale unchanged.
        MenuPanel.SetActive(true);
        PausePanel.SetActive(false);
    }

    public void startGame() {
        MenuPanel.SetActive(false);
    }

    public void QuitGame() {
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity")) {
                // Calls adQuit on the current activity.
                activity.Call("adQuit");
            }
        }
    }
}
