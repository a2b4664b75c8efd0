/*
 * Pop-up that lets the player choose a search sort order and reports the choice through a one-shot
 * callback. A caller shows the panel, then calls Set with a label for the type button and the
 * callback. Each sort button, and each stat chosen in SelectStatTypePanel, ends in Select. Select
 * hides the panel and then invokes the callback once. If the panel is hidden any other way, the
 * callback is dropped without being called.
 */
using UnityEngine;
using Brarator.Unity;
using ThePit.Logic;
using TMPro;

public class SortOptionsPanel : DirePanelBase
{
  public TextMeshProUGUI     TypeButtonText;


  /// <summary>
  /// Receives the chosen order. It is null when no selection is waiting.
  /// </summary>
  private System.Action< ThePit.Logic.SearchSortOrder > _callback;



  public void Set( string typeDescription, System.Action< ThePit.Logic.SearchSortOrder > callback )
  {
    TypeButtonText.text = typeDescription;
    _callback = callback;
  }


  protected override void OnPanelAwake() {}
  protected override void OnPanelStart() {}

  protected override void OnPanelDestroy() {}

  protected override void OnPanelShow() {}

  /// <summary>
  /// Clearing the field here means a panel that closes without a choice never calls a stale
  /// callback later.
  /// </summary>
  protected override void OnPanelHide()
  {
    _callback = null;
  }


  protected override void OnPanelUpdate() {}




  public void OnClick_AlphaA()     { Select( ThePit.Logic.SearchSortOrder.AlphaA ); }
  public void OnClick_AlphaZ()     { Select( ThePit.Logic.SearchSortOrder.AlphaZ ); }
  public void OnClick_LevelLow()   { Select( ThePit.Logic.SearchSortOrder.LevelLow ); }
  public void OnClick_LevelHigh()  { Select( ThePit.Logic.SearchSortOrder.LevelHigh ); }
  public void OnClick_PriceLow()   { Select( ThePit.Logic.SearchSortOrder.PriceLow ); }
  public void OnClick_PriceHigh()  { Select( ThePit.Logic.SearchSortOrder.PriceHigh ); }
  public void OnClick_TimeLow()    { Select( ThePit.Logic.SearchSortOrder.TimeLow ); }
  public void OnClick_TimeHigh()   { Select( ThePit.Logic.SearchSortOrder.TimeHigh ); }
  public void OnClick_RarityLow()  { Select( ThePit.Logic.SearchSortOrder.RarityLow ); }
  public void OnClick_RarityHigh() { Select( ThePit.Logic.SearchSortOrder.RarityHigh ); }
  public void OnClick_ValueLow()   { Select( ThePit.Logic.SearchSortOrder.ValueLow ); }
  public void OnClick_ValueHigh()  { Select( ThePit.Logic.SearchSortOrder.ValueHigh ); }
  public void OnClick_Type()       { Select( ThePit.Logic.SearchSortOrder.Type ); }


  /// <summary>
  /// Opens the stat picker. When a stat is chosen, it is turned into a sort order with GetSortType
  /// and finishes through Select like the other buttons.
  /// </summary>
  public void OnClick_Stat()
  {
    SelectStatTypePanel panel = PanelManager.ShowPanel< SelectStatTypePanel >();
    panel.Set( false, ( ThePit.Logic.StatType stat ) =>
    {
      Select( stat.GetSortType() );
    } );
  }


  /// <summary>
  /// The field is copied to a local first so the callback can still run after the field is cleared.
  /// It runs only once the panel is hidden, and any later click finds a null callback and does
  /// nothing.
  /// </summary>
  private void Select( ThePit.Logic.SearchSortOrder option )
  {
    var callback = _callback;
    _callback = null; // Hide clears the callback
    Hide();

    callback?.Invoke( option );
  }
}
