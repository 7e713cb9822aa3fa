/*
 * Keeps the sidebar's weapon model in step with DataManager.SelectedWeapon and opens the three
 * public links.
 */
using UnityEngine;

public class SidebarManager : MonoBehaviour
{
    public static SidebarManager instance;

    [SerializeField] GameObject[] sideWeaponModels;

    DataManager dataManager;

    public string rateUsLink;
    public string moreFunLink;
    public string privacyPolicyLink;

    int selectedWeapon;

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        dataManager = DataManager.instance;
        selectedWeapon = dataManager.SelectedWeapon;
        SetSideWeaponButton();
    }

    /// <summary>
    /// Reads the selection again on each call, hides any other active model among the first three,
    /// and shows the chosen one; SelectedWeapon must be a valid index into sideWeaponModels.
    /// </summary>
    public void SetSideWeaponButton()
    {
        selectedWeapon = dataManager.SelectedWeapon;
        for(int a = 0; a < 3; a++)
        {
            if(sideWeaponModels[a].activeSelf && (a != selectedWeapon))
            {
                sideWeaponModels[a].SetActive(false);
            }
        }
        sideWeaponModels[selectedWeapon].SetActive(true);
    }

    public void RateUs()
    {
        Application.OpenURL(rateUsLink);
    }

    public void MoreFun()
    {
        Application.OpenURL(moreFunLink);
    }

    public void OnPrivayPolicy()
    {
        Application.OpenURL(privacyPolicyLink);
    }
}
