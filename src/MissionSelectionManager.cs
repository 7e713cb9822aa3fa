using UnityEngine;

/// <summary>
/// Mission selection screen; PlaylandManager uses it to show the tutorial overlay.
/// </summary>
public class MissionSelectionManager : MonoBehaviour
{
    public static MissionSelectionManager instance;

    GameObject tutorialParent;

    private void Awake()
    {
        instance = this;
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
