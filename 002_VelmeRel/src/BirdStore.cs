/*
 * Runs a bird-selection carousel of five image slots around the bird at _index, wrapping past both
 * ends of GameManager.Birds. Awake caches the bird list and starts browsing at the current bird.
 * Each time the panel is enabled, the whole row is redrawn around _index. The arrow buttons step
 * _index, re-sprite the slots and play a matching animation, and SetBirdInfo fills the text and
 * status controls for the shown bird. An owned bird is selected directly. An unowned one goes
 * through BuyMessage, which calls back into BuyNewBird; the store stays hidden while that dialog
 * is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class BirdStore : MonoBehaviour
{
    public Text BirdRecordText;
    public Text BirdDescText;
    public Text BirdNameText;
    public Text BirdPriceText;
    public GameObject selectText;

    public Image BirdStatusImage;
    public Image CrossImage;
    public Image LockImage;
    public Image LeftBirdImage;
    public Image CenterBirdImage;
    public Image RightBirdImage;
    public Image RightBirdOutImage;
    public Image LeftBirdOutImage;

    public Sprite FishSprite;
    public Sprite SelectedSprite;

    public Sprite LockSprite;
    public Sprite UnlockSprite;

    public BuyMessage MyBuyMessage;
    public FishStore MyFishStore;

    public Animation BirdAnimation;

    public GameObject NoFishPanel;

    private int _birdsCount;
    /// <summary>
    /// Carousel position. It is read from CurrentBirdIndex only in Awake, so browsing resumes where
    /// it left off when the panel reopens.
    /// </summary>
    private int _index;

    private GameManager _gameManager;

    private GameObject _previousPanel;

    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Runs on every activation, including the reactivations after a purchase or a cancelled
    /// dialog, so slots and status are redrawn from current game data.
    /// </summary>
    private void OnEnable()
    {
        BirdAnimation.Play("idle");

        ShowBirds();
    }

    void Initialize()
    {
        _gameManager = GameManager.INSTANCE;

        _birdsCount = _gameManager.Birds.Length;

        _index = _gameManager.CurrentBirdIndex;
    }

    private void InAppPurchasedDone(int index, bool successful)
    {
        // Only a successful result for purchase item 3 unlocks every bird; any other result does
        // nothing.
        if (successful && index == 3)
        {
            _gameManager.FreeAllBirds();
        }
    }

    void ShowBirds()
    {
        if (_index >= 0 && _index < _birdsCount)
        {
            if (_index > 0)
            {
                LeftBirdImage.sprite = _gameManager.Birds[_index - 1].IconSprite;
            }
            else
            {
                // At index 0 the left neighbour wraps to the last bird: with 5 birds, Birds[4].
                LeftBirdImage.sprite = _gameManager.Birds[_birdsCount - 1].IconSprite;
            }

            //left out
            if (_index > 1)
            {
                LeftBirdOutImage.sprite = _gameManager.Birds[_index - 2].IconSprite;
            }
            else
            {
                // Adding the count wraps the outer left slot: with 5 birds, index 0 shows Birds[3]
                // and index 1 shows Birds[4].
                LeftBirdOutImage.sprite = _gameManager.Birds[_index + _birdsCount - 2].IconSprite;
            }

            //right in
            if (_index < _birdsCount - 1)
            {
                RightBirdImage.sprite = _gameManager.Birds[_index + 1].IconSprite;
            }
            else
            {
                RightBirdImage.sprite = _gameManager.Birds[0].IconSprite;
            }

            //right out
            if (_index < _birdsCount - 2)
            {
                RightBirdOutImage.sprite = _gameManager.Birds[_index + 2].IconSprite;
            }
            else
            {
                // Subtracting the count wraps the outer right slot: with 5 birds, index 3 shows
                // Birds[0] and index 4 shows Birds[1].
                RightBirdOutImage.sprite = _gameManager.Birds[_index + 2 - _birdsCount].IconSprite;
            }

            CenterBirdImage.sprite = _gameManager.Birds[_index].IconSprite;

            SetBirdInfo(_index);
        }
    }

    /// <summary>
    /// Advances to the next bird, wrapping from the last index back to 0.
    /// </summary>
    public void LeftButtonClicked()
    {
        if (_index < _birdsCount - 1)
        {
            _index++;
        }
        else
        {
            _index = 0;
        }
        LeftMode();
        BirdAnimation.Play("left");
    }
    /// <summary>
    /// Sets the slots one step behind the new index. The center still shows the previous bird and
    /// the inner right slot shows the new one, so the "left" animation starts from the old layout.
    /// Example with 5 birds, moving from 4 to 0: Left=Birds[3], Center=Birds[4], RightOut=Birds[1],
    /// Right=Birds[0]. LeftBirdOutImage is not touched here.
    /// </summary>
    void LeftMode()
    {
        if (_index >= 0 && _index < _birdsCount)
        {
            //left image
            if (_index > 1)
            {
                LeftBirdImage.sprite = _gameManager.Birds[_index - 2].IconSprite;
            }
            else if (_index == 1)
            {
                LeftBirdImage.sprite = _gameManager.Birds[_birdsCount - 1].IconSprite;
            }
            else
            {
                // Index 0 means the step wrapped from the last bird, so two behind is count-2.
                LeftBirdImage.sprite = _gameManager.Birds[_birdsCount - 2].IconSprite;
            }
            //center image
            if (_index > 0)
            {
                CenterBirdImage.sprite = _gameManager.Birds[_index - 1].IconSprite;
            }
            else
            {
                CenterBirdImage.sprite = _gameManager.Birds[_birdsCount - 1].IconSprite;
            }
            //right out image
            if (_index < _birdsCount - 1)
            {
                RightBirdOutImage.sprite = _gameManager.Birds[_index + 1].IconSprite;
            }
            else
            {
                RightBirdOutImage.sprite = _gameManager.Birds[0].IconSprite;
            }
            //right in image
            RightBirdImage.sprite = _gameManager.Birds[_index].IconSprite;

            //bird info
            SetBirdInfo(_index);
        }
    }

    /// <summary>
    /// Steps back one bird, wrapping from 0 to the last index.
    /// </summary>
    public void RightButtonClicked()
    {
        if (_index > 0)
        {
            _index--;
        }
        else
        {
            _index = _birdsCount - 1;
        }
        RightMode();
        BirdAnimation.Play("right");
    }

    /// <summary>
    /// Mirror of LeftMode: the slots are set one step ahead of the new index, so the center still
    /// shows the previous bird. Example with 5 birds, moving from 0 to 4: Right=Birds[1],
    /// Center=Birds[0], Left=Birds[4], LeftOut=Birds[3]. RightBirdOutImage is not touched.
    /// </summary>
    void RightMode()
    {
        if (_index >= 0 && _index < _birdsCount)
        {
            //Right image
            if (_index < _birdsCount - 2)
            {
                RightBirdImage.sprite = _gameManager.Birds[_index + 2].IconSprite;
            }
            else if (_index == _birdsCount - 2)
            {
                RightBirdImage.sprite = _gameManager.Birds[0].IconSprite;
            }
            else
            {
                RightBirdImage.sprite = _gameManager.Birds[1].IconSprite;
            }
            //Center image
            if (_index < _birdsCount - 1)
            {
                CenterBirdImage.sprite = _gameManager.Birds[_index + 1].IconSprite;
            }
            else
            {
                CenterBirdImage.sprite = _gameManager.Birds[0].IconSprite;
            }
            //Left image
            LeftBirdImage.sprite = _gameManager.Birds[_index].IconSprite;
            //Left out image
            if (_index > 0)
            {
                LeftBirdOutImage.sprite = _gameManager.Birds[_index - 1].IconSprite;
            }
            else
            {
                LeftBirdOutImage.sprite = _gameManager.Birds[_birdsCount - 1].IconSprite;
            }
            //bird info
            SetBirdInfo(_index);
        }
    }
    /// <summary>
    /// Restores whichever panel OpenStorePanel recorded; OpenStorePanel itself leaves that panel as
    /// it is.
    /// </summary>
    public void CloseButton()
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
    /// Shows one of three states. Owned and selected shows the selected badge. Owned but not
    /// selected shows the select prompt. Unowned shows the fish icon with the price, lock and
    /// cross.
    /// </summary>
    void SetBirdInfo(int i)
    {
        BirdInfo bird = _gameManager.Birds[i];

        BirdNameText.text = bird.Name;
        BirdRecordText.text = bird.Record.ToString();
        BirdDescText.text = bird.Desc;
        BirdPriceText.text = MathUtil.ConvertNumberToMoney(bird.Price);

        if (bird.IsSold)
        {
            if (i == _gameManager.CurrentBirdIndex)
            {
                BirdStatusImage.sprite = SelectedSprite;
                BirdStatusImage.gameObject.SetActive(true);
                selectText.SetActive(false);
            }
            else
            {
                BirdStatusImage.gameObject.SetActive(false);
                selectText.SetActive(true);
            }
            LockImage.sprite = UnlockSprite;
            CrossImage.gameObject.SetActive(false);
            BirdPriceText.gameObject.SetActive(false);
        }
        else
        {
            BirdStatusImage.sprite = FishSprite;
            LockImage.sprite = LockSprite;
            CrossImage.gameObject.SetActive(true);
            BirdPriceText.gameObject.SetActive(true);
            BirdStatusImage.gameObject.SetActive(true);
            selectText.SetActive(false);
        }
    }

    /// <summary>
    /// Clicking the already selected bird does nothing.
    /// </summary>
    public void BirdButtonClicked()
    {
        if (_gameManager.Birds[_index].IsSold)
        {
            if (_index != _gameManager.CurrentBirdIndex)
            {
                SelectBird(_index);
            }
        }
        else
        {
            MyBuyMessage.ShowBuyMessage(_gameManager.Birds[_index]);
            // The store stays hidden until BuyMessage's No, a successful BuyNewBird, or
            // OnnotenoghFishOk reactivates it.
            gameObject.SetActive(false);
        }
    }

    private void SelectBird(int i)
    {
        // The badge is set here directly because selecting an owned bird keeps the panel active,
        // so OnEnable does not redraw it.
        BirdStatusImage.sprite = SelectedSprite;
        BirdStatusImage.gameObject.SetActive(true);
        selectText.SetActive(false);
        _gameManager.SelectNewBird(i);
    }

    public void OnnotenoghFishOk()
    {
        gameObject.SetActive(true);
        NoFishPanel.SetActive(false);
    }
    public void BuyNewBird(int i)
    {
        // The price comes from the bird at the carousel position, which is the bird that was
        // passed to BuyMessage.
        if (_gameManager.AllFishCount >= _gameManager.Birds[_index].Price)
        {
            _gameManager.BuyNewBird(i);
            SelectBird(i);

            // Reactivating fires OnEnable, which redraws the row and the now-owned status.
            gameObject.SetActive(true);
        }
        else
        {
            // The store stays hidden behind the no-fish panel until OnnotenoghFishOk reopens it.
            NoFishPanel.SetActive(true);
        }
    }
}
