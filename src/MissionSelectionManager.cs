/*
 * Drives the mission screen: Start makes only the buttons up to the unlocked level clickable, a
 * selection stores the level in DataManager and loads build scene 2, and the tutorial helpers
 * reparent objects under a parent that SetParent must supply first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Mission selection screen: one button a level starts it; PlaylandManager uses it to show the
/// tutorial overlay.
/// </summary>
public class MissionSelectionManager : MonoBehaviour
{
    public static MissionSelectionManager instance;

    [SerializeField] Button[] missionButtons;

    GameObject tutorialParent;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // If GetUnlockedLevels(0) returns 2, buttons 0, 1 and 2 are clickable and all later ones
        // are not.
        for (int i = 0; i < missionButtons.Length; i++)
            missionButtons[i].interactable = i <= DataManager.instance.GetUnlockedLevels(0);
    }

    public void OnMissionSelected(int level)
    {
        DataManager.instance.CurrentLevel = level;
        SceneManager.LoadScene(2);
    }

    public void SetParent(GameObject parent)
    {
        tutorialParent = parent;
    }

    public void ShowFunction(GameObject obj)
    {
        obj.transform.SetParent(tutorialParent.transform, false);
        obj.SetActive(true);
    }

    public void ShowDialougeBox(GameObject box)
    {
        box.SetActive(true);
    }
}
