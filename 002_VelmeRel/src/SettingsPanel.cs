/*
 * Settings screen that shows the build version, drives the global audio volume from a slider and
 * opens the credits. When closed, it returns to the panel it replaced.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    public Text VersionText;

    public CreditPanel MyCreditPanel;

    public Image VolumeImage;
    public Sprite VolumeOn;
    public Sprite VolumeOff;

    GameObject _prevoiusPanel;

    void Start()
    {
        VersionText.text = GameManager.INSTANCE.BundleVersion;
    }

    /// <summary>
    /// Tints the volume icon by level: below 0.01 it is red, below 0.5 yellow, otherwise white, so
    /// 0.3 shows yellow.
    /// </summary>
    public void ChangeVolumeValue(Slider slider)
    {
        float _volume = slider.value;
        AudioListener.volume = _volume;

        if (Math.Abs(_volume) < 0.01f)
            VolumeImage.color = Color.red;
        else if (_volume < 0.5f)
            VolumeImage.color = Color.yellow;
        else
            VolumeImage.color = Color.white;
    }

    public void CreditClicked()
    {
        MyCreditPanel.ShowPanel(gameObject);
    }
    
    public void CloseButtonClicked()
    {
        gameObject.SetActive(false);
        if (_prevoiusPanel != null)
        {
            _prevoiusPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike the store and gift panels, this one hides the caller itself before showing.
    /// </summary>
    public void ShowPanel(GameObject pp)
    {
        _prevoiusPanel = pp;
        pp.SetActive(false);
        gameObject.SetActive(true);
    }
}
