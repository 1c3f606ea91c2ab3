/*
 * Builds one card for each entry in the achievement list and shows that entry's progress. Progress
 * is read from PlayerPrefs under "achievement" plus the entry's list index. Start first creates
 * any missing counter at 0. It then writes the shared display fields for each entry and clones the
 * prefab under the content object. Other code raises these counters by key, so the order of the
 * list decides which counter feeds each entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Achievement : MonoBehaviour
{
    public GameObject achievementPrefab;
    public GameObject achievementContent;

    public Text achievementName;
    public Image achievementImage;
    public Text achievementDescription;
    public Image achievementProgress;
    public Image achievementCompleted;
    public Text progressText;

    /// <summary>
    /// Index i of this list is bound to the PlayerPrefs key "achievement"+i. CasesSort raises
    /// achievement0 to achievement4, so reordering the list changes which event feeds which entry.
    /// </summary>
    public List<achiev> achievement = new List<achiev>();

    [System.Serializable]
    public class achiev {
        public string achievName;
        public string achievDescription;
        public Sprite achievImage;
        public int forCompleteCount;
    }

    void Start() {        
        for (int i = 0; i < achievement.Count; i++) {
            if (!PlayerPrefs.HasKey("achievement" + i)) {
                PlayerPrefs.SetInt("achievement" + i, 0);
            }
        }

        // The display fields are written for entry i just before the prefab is cloned, so any of
        // them that sit on the prefab itself are copied into that card.
        for (int i = 0; i < achievement.Count; i++) {
            achievementName.text = achievement[i].achievName;
            achievementDescription.text = achievement[i].achievDescription;
            achievementImage.sprite = achievement[i].achievImage;

            // Example: a counter of 3 with a goal of 10 gives the text "3 / 10" and a fill of 0.3.
            // A counter at or past the goal shows the completed mark, a full bar and no text.
            if (PlayerPrefs.GetInt("achievement" + i) >= achievement[i].forCompleteCount) {
                achievementCompleted.enabled = true;
                progressText.text = null;
                achievementProgress.fillAmount = 1;
            } else {
                achievementCompleted.enabled = false;
                progressText.text = PlayerPrefs.GetInt("achievement" + i) + " / " + achievement[i].forCompleteCount;
                achievementProgress.fillAmount = (float)PlayerPrefs.GetInt("achievement" + i) / achievement[i].forCompleteCount;
            }

            GameObject card = Instantiate(achievementPrefab, new Vector2(0, 0), Quaternion.identity);
            card.transform.SetParent(achievementContent.transform);
            card.transform.localScale = new Vector2(1, 1);
        }
    }

    public void SetUpdateAchievement() {
        // Rewrites the same fields for every entry without creating cards, so after the loop they
        // hold the last entry's values. Unlike Start, it keeps the count text even when an entry
        // is complete.
        for (int i = 0; i < achievement.Count; i++) {
            achievementName.text = achievement[i].achievName;
            achievementDescription.text = achievement[i].achievDescription;
            achievementImage.sprite = achievement[i].achievImage;
                                                                                         
            if (PlayerPrefs.GetInt("achievement" + i) >= achievement[i].forCompleteCount) {                
                achievementCompleted.enabled = true;
            } else {
                achievementCompleted.enabled = false;
            }

            progressText.text = PlayerPrefs.GetInt("achievement" + i) + " / " + achievement[i].forCompleteCount;
            achievementProgress.fillAmount = (float)PlayerPrefs.GetInt("achievement" + i) / achievement[i].forCompleteCount;
            
        }
    }
}
