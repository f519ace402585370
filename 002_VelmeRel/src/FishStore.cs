/*
 * Runs a wrap-around carousel over the FishPackeges array. _index picks the centre package, and
 * the left and right buttons move it, refreshing the slot sprites and the price and count texts
 * before playing the matching animation. A static instance exposes the panel. OpenStorePanel
 * records which panel to restore on close, and BuyPackage forwards the centred package to the
 * store manager.
 */
using System;
using VelmeRel;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FishStore : MonoBehaviour
{
    public Text FishNumberInPackageText;
    public Text PackagePriceText;
    public Image CrossImage;
    public Image FishImage;

    public Image LeftPackageImage;
    public Image LeftOutPackageImage;
    public Image CenterPackageImage;
    public Image RightPackageImage;
    public Image RightOutPackageImage;

    public Image WaitingMessage;

    /// <summary>
    /// Ordered list the carousel cycles through; _index is a position in this array, not the
    /// package's own Index value.
    /// </summary>
    public FishPackageInfo[] FishPackeges;
    public Animation FishAnimation;

    int _packagesCount;
    /// <summary>
    /// Position of the centred package; only Awake resets it, so it is kept when the panel is
    /// disabled and enabled again.
    /// </summary>
    int _index;

    GameManager _gameManager;

    GameObject _previousPanel;
    static FishStore _instance;

    public static FishStore Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        Initialize();
    }

    void OnDestroy()
    {
        _instance = null;
    }

    void OnEnable()
    {
        FishAnimation.Play("idle");
        ShowPackage();
    }

    void Initialize()
    {
        _gameManager = GameManager.INSTANCE;

        _packagesCount = FishPackeges.Length;
        _index = 0;
    }

    /// <summary>
    /// Fills each neighbour slot with wrap-around: with 4 packages and _index 0, left shows package
    /// 3, centre 0 and right 1.
    /// </summary>
    void ShowPackage()
    {
        if (_index >= 0 && _index < _packagesCount)
        {
            if (_index > 0)
            {
                LeftPackageImage.sprite = FishPackeges[_index - 1].Image;
            }
            else
            {
                LeftPackageImage.sprite = FishPackeges[_packagesCount - 1].Image;
            }

            if (_index < _packagesCount - 1)
            {
                RightPackageImage.sprite = FishPackeges[_index + 1].Image;
            }
            else
            {
                RightPackageImage.sprite = FishPackeges[0].Image;
            }

            CenterPackageImage.sprite = FishPackeges[_index].Image;
            SetPackageInfo(_index);
        }
    }

    /// <summary>
    /// Moves _index forward, wrapping from the last package to 0, then lays the slots out with
    /// LeftMode before the left animation plays.
    /// </summary>
    public void LeftButtonClicked()
    {
        if (_index < _packagesCount - 1)
        {
            _index += 1;
        }
        else
        {
            _index = 0;
        }

        LeftMode();
        FishAnimation.Play("left");
    }

    /// <summary>
    /// Lays the slots out one step behind the new index, all wrapped: left gets index-2, centre
    /// index-1, right the new index and the outer right index+1. With 4 packages and index 0, that
    /// gives left 2, centre 3, right 0 and outer right 1.
    /// </summary>
    void LeftMode()
    {
        if (_index >= 0 && _index < _packagesCount)
        {
            if (_index > 1)
            {
                LeftPackageImage.sprite = FishPackeges[_index - 2].Image;
            }
            else if (_index == 1)
            {
                LeftPackageImage.sprite = FishPackeges[_packagesCount - 1].Image;
            }
            else
            {
                LeftPackageImage.sprite = FishPackeges[_packagesCount - 2].Image;
            }

            if (_index > 0)
            {
                CenterPackageImage.sprite = FishPackeges[_index - 1].Image;
            }
            else
            {
                CenterPackageImage.sprite = FishPackeges[_packagesCount - 1].Image;
            }

            if (_index < _packagesCount - 1)
            {
                RightOutPackageImage.sprite = FishPackeges[_index + 1].Image;
            }
            else
            {
                RightOutPackageImage.sprite = FishPackeges[0].Image;
            }

            RightPackageImage.sprite = FishPackeges[_index].Image;
            SetPackageInfo(_index);
        }
    }

    /// <summary>
    /// Mirror of LeftButtonClicked: steps _index back, wrapping from 0 to the last package, then
    /// lays the slots out with RightMode.
    /// </summary>
    public void RightButtonClicked()
    {
        if (_index > 0)
        {
            _index -= 1;
        }
        else
        {
            _index = _packagesCount - 1;
        }

        RightMode();
        FishAnimation.Play("right");
    }

    /// <summary>
    /// Lays the slots out one step ahead, all wrapped: right gets index+2, centre index+1, left the
    /// new index and the outer left index-1. With 4 packages and index 3, that gives right 1,
    /// centre 0, left 3 and outer left 2.
    /// </summary>
    void RightMode()
    {
        if (_index >= 0 && _index < _packagesCount)
        {
            if (_index < _packagesCount - 2)
            {
                RightPackageImage.sprite = FishPackeges[_index + 2].Image;
            }
            else if (_index == _packagesCount - 2)
            {
                RightPackageImage.sprite = FishPackeges[0].Image;
            }
            else
            {
                RightPackageImage.sprite = FishPackeges[1].Image;
            }

            if (_index < _packagesCount - 1)
            {
                CenterPackageImage.sprite = FishPackeges[_index + 1].Image;
            }
            else
            {
                CenterPackageImage.sprite = FishPackeges[0].Image;
            }


            LeftPackageImage.sprite = FishPackeges[_index].Image;

            if (_index > 0)
            {
                LeftOutPackageImage.sprite = FishPackeges[_index - 1].Image;
            }
            else
            {
                LeftOutPackageImage.sprite = FishPackeges[_packagesCount - 1].Image;
            }

            SetPackageInfo(_index);
        }
    }

    public void CloseButtonClicked()
    {
        if (_previousPanel != null)
        {
            _previousPanel.SetActive(true);
        }

        gameObject.SetActive(false);
    }

    public void OpenStorePanel(GameObject pp)
    {
        _previousPanel = pp;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends the selected package's own Index field to the purchase manager, and that field may
    /// differ from its array position.
    /// </summary>
    public void BuyPackage()
    {
        MyStoreManager.INSTANCE.BuyFishPackage(FishPackeges[_index].Index);
    }

    public void SetPackageInfo(int i)
    {
        FishPackageInfo _info = FishPackeges[i];
        PackagePriceText.text = MathUtil.ConvertNumberToMoney(_info.Price);
        FishNumberInPackageText.text = MathUtil.ConvertNumberToMoney(_info.Description);

        // Only the package at array position 3 hides the cross and fish icons shown next to its
        // count.
        if (i == 3)
        {
            CrossImage.gameObject.SetActive(false);
            FishImage.gameObject.SetActive(false);
        }
        else
        {
            CrossImage.gameObject.SetActive(true);
            FishImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lock and unlock only toggle the waiting overlay; nothing else is disabled here.
    /// </summary>
    public void LockEverything()
    {
        WaitingMessage.gameObject.SetActive(true);
    }

    public void UnlockEverything()
    {
        WaitingMessage.gameObject.SetActive(false);
    }
}
