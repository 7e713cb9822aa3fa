/*
 * Handles the settings panel: a sound toggle that sets AudioListener.volume and
 * DataManager.VolumeState, and a sensitivity choice stored as DataManager.SensitivityState. Start
 * applies the saved states. Changes go into DataManager at once, but they are only saved when
 * ExitSettingsPanel closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityStandardAssets.CrossPlatformInput;

public class SettingsManager : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI sensitivityText;

    [SerializeField] Image[] sensitivityBtn;

    [SerializeField] Button nextBtn;
    [SerializeField] Button previousBtn;

    [SerializeField] Image soundBtnImage;

    [SerializeField] Sprite[] soundBtnSprite;
    [SerializeField] Sprite[] sensitivityBtnSprite;

    bool _soundState;
    int sensitivityState;

    UIHelper uIHelper;
    TouchPad touchPadScript;
    DataManager dataManager;

    void Start()
    {
        uIHelper = UIHelper.instance;
        dataManager = DataManager.instance;

        _soundState = dataManager.VolumeState;
        sensitivityState = dataManager.SensitivityState;
        SetSoundImageSprite();

        SensitivityLevel(sensitivityState);
    }

    public void OnSoundClick()
    {
        _soundState = !_soundState;
        dataManager.VolumeState = _soundState;
        SetSoundImageSprite();
    }

    public void ExitSettingsPanel()
    {
        uIHelper.FadeOut(gameObject);
        dataManager.SaveData();
    }

    /// <summary>
    /// Marks only the chosen button with sprite 1 and gives all the others sprite 0; index must be
    /// a valid position in sensitivityBtn.
    /// </summary>
    public void SensitivityLevel(int index)
    {
        for (int a = 0; a < sensitivityBtn.Length; a++)
        {
            sensitivityBtn[a].sprite = sensitivityBtnSprite[0];
        }

        sensitivityBtn[index].sprite = sensitivityBtnSprite[1];

        dataManager.SensitivityState = index;
    }

    /// <summary>
    /// Steps through levels 0 to 2: reaching 2 hides the next button, and any step up shows the
    /// previous button again.
    /// </summary>
    void OnNext()
    {
        sensitivityState++;

        if(!previousBtn.gameObject.activeSelf)
        {
            previousBtn.gameObject.SetActive(true);
        }

        if (sensitivityState > 1)
        {
            nextBtn.gameObject.SetActive(false);
        }

        SetSensitivityText(sensitivityState);
    }

    void OnPrevious()
    {
        sensitivityState--;

        if (!nextBtn.gameObject.activeSelf)
        {
            nextBtn.gameObject.SetActive(true);
        }

        // Reaching 0 hides the previous button.
        if (sensitivityState < 1)
        {
            previousBtn.gameObject.SetActive(false);
        }

        SetSensitivityText(sensitivityState);
    }

    /// <summary>
    /// Stores the level and asks TouchPad to reload it. Any exception from that lookup or reset,
    /// such as no TouchPad instance, is caught and logged.
    /// </summary>
    void SetSensitivityText(int index)
    {
        switch(index)
        {
            case 0:
                sensitivityText.text = "low";
                break;
            case 1:
                sensitivityText.text = "medium";
                break;
            case 2:
                sensitivityText.text = "high";
                break;
        }
        dataManager.SensitivityState = index;
        try
        {
            touchPadScript = TouchPad.instance;
            touchPadScript.ResetSensitivity();
        }
        catch (System.Exception){
            print("touch pad script is null");
        }
    }

    /// <summary>
    /// Sprite 1 shows sound on and sprite 0 shows sound off.
    /// </summary>
    void SetSoundImageSprite()
    {
        if(_soundState)
        {
            AudioListener.volume = 1.0f;
            soundBtnImage.sprite = soundBtnSprite[1];
        }
        else
        {
            AudioListener.volume = 0f;
            soundBtnImage.sprite = soundBtnSprite[0];
        }
    }
}
