/*
 * Displays one leaderboard row (rank, coloured title, points, prize) and forwards clicks to a
 * caller-supplied callback with a caller-supplied state object. Set enables the row and stores
 * both. Disabling the row drops them, so clicks on a reused row do nothing until Set is called
 * again.
 */
using System;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardButton : SbBehaviour
{
    public TextMeshProUGUI TitleText = null;
    public TextMeshProUGUI RankText = null;
    public TextMeshProUGUI PointsText = null;
    public TextMeshProUGUI PrizeText = null;
    
    private Action<object> _onClickCallback;
    private object _onClickCallbackState;
    
    private void Awake()
    {
        this.TitleText.text = string.Empty;
        this.RankText.text = string.Empty;
        this.PointsText.text = string.Empty;
        this.PrizeText.text = string.Empty;
    }

    private void OnDisable()
    {
        this._onClickCallback = null;
        this._onClickCallbackState = null;
    }


    public void Set(
        int rank, 
        string title, Color titleColor,
        string points, string prize,
        Action<object> onClickCallback,
        object onClickCallbackState
    ) {
        this.Enable();

        // The rank is prefixed with '#', so 3 is shown as "#3".
        this.RankText.text = "#" + rank;

        this.TitleText.text = title;
        this.TitleText.color = titleColor;
        this.PointsText.text = points;
        this.PrizeText.text = prize;

        this._onClickCallback = onClickCallback;
        this._onClickCallbackState = onClickCallbackState;
    }




    public void OnClick()
    {
        if (this._onClickCallback != null)
        {
            this._onClickCallback(this._onClickCallbackState);
        }
    }
}
