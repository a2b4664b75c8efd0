/*
 * Asks the user for one of eight directions. Set shows only the allowed buttons and stores the
 * callback, and every button ends in OnClick_Select, which hides the panel and passes the
 * direction on. SetOpenPaths and SetClosedPaths derive the four cardinal buttons from which
 * neighbours a DungeonNode has, and both hide all the diagonals.
 */
using System;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using TMPro;
using UnityEngine;

public class SelectDirectionPanel : DirePanelBase
{
    public TextMeshProUGUI TitleText;
    public GameObject NW;
    public GameObject NE;
    public GameObject SE;
    public GameObject SW;
    public GameObject N;
    public GameObject S;
    public GameObject E;
    public GameObject W;

    private Action<Direction> _onSelectCallback;

    /// <summary>
    /// Enables a cardinal button wherever the node has a neighbour; a node linked only N and E
    /// shows just those two buttons.
    /// </summary>
    public void SetOpenPaths(string title, DungeonNode node, Action<Direction> onSelectCallback)
    {
        Set(title,
            node.N != null,
            node.S != null,
            node.E != null,
            node.W != null,
            false, false, false, false,
            onSelectCallback);
    }
    
    /// <summary>
    /// Does the inverse and shows the directions that have no neighbour, so the same node shows S
    /// and W.
    /// </summary>
    public void SetClosedPaths(string title, DungeonNode node, Action<Direction> onSelectCallback)
    {
        Set(title,
            node.N == null,
            node.S == null,
            node.E == null,
            node.W == null,
            false, false, false, false,
            onSelectCallback);
    }

    /// <summary>
    /// The parameter order is n, s, e, w, then nw, ne, se, sw, which differs from the order the
    /// fields are declared in.
    /// </summary>
    public void Set(string title, bool n, bool s, bool e, bool w,
                    bool nw, bool ne, bool se, bool sw,
                    Action<Direction> onSelectCallback)
    {
        TitleText.text = title;
        NW.SetEnabled(nw);
        NE.SetEnabled(ne);
        SW.SetEnabled(sw);
        SE.SetEnabled(se);
        
        N.SetEnabled(n);
        S.SetEnabled(s);
        E.SetEnabled(e);
        W.SetEnabled(w);

        _onSelectCallback = onSelectCallback;
    }
    #region Abstract Methods

    protected override void OnPanelAwake() { }

    protected override void OnPanelStart() { }

    protected override void OnPanelDestroy() { }

    protected override void OnPanelShow() { }

    protected override void OnPanelHide()
    {
        _onSelectCallback = null;
    }

    protected override void OnPanelUpdate() { }

    #endregion

    #region Event Handlers

    public void OnClick_NW() => OnClick_Select(Direction.NW);

    public void OnClick_NE() => OnClick_Select(Direction.NE);

    public void OnClick_SE() => OnClick_Select(Direction.SE);

    public void OnClick_SW() => OnClick_Select(Direction.SW);

    public void OnClick_N() => OnClick_Select(Direction.N);

    public void OnClick_S() => OnClick_Select(Direction.S);

    public void OnClick_E() => OnClick_Select(Direction.E);

    public void OnClick_W() => OnClick_Select(Direction.W);

    public void OnClick_Select(Direction dir)
    {
        // The callback is copied before Hide, since Hide nulls the stored callback in OnPanelHide.
        var callback = _onSelectCallback;
        Hide();
        callback?.Invoke(dir);
    }

    #endregion
}
