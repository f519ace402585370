/*
 * Confirmation dialog for buying one bird. BirdStore passes the bird in, and the dialog shows its
 * price and icon. Yes hands the bird's Index to BirdStore.BuyNewBird, and No reopens the store;
 * both close the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuyMessage : MonoBehaviour
{
    public Text PriceText;
    public Image BirdImage;
    public BirdStore MyBirdStore;

    private BirdInfo _bird;

    // Use this for initialization
    void Start()
    {

    }

    public void ShowBuyMessage(BirdInfo bird)
    {
        _bird = bird;
        PriceText.text = bird.Price.ToString();
        BirdImage.sprite = bird.IconSprite;

        gameObject.SetActive(true);
    }

    public void YesButtonClicked()
    {
        gameObject.SetActive(false);
        // The dialog is hidden first, so the store or no-fish panel that BuyNewBird activates is
        // left showing.
        MyBirdStore.BuyNewBird(_bird.Index);
    }

    public void NoButtonClicked()
    {
        MyBirdStore.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
