/*
 * Declares the contracts the presenter connects: IView for the form, IModel for the application
 * model, and IProperties for the property set both sides expose and the presenter copies by name.
 * The enums name the integer codes the view reports through LastUserAction and SelectionAllowance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace BrowserClient {

  enum EventType
  {
    UserAction,
    ContentChange
  }

  enum BrowsingMode
  {
    Cloud,
    Local
  }

  enum BrowserSelectionMode
  {
    Family,
    Size,
    Both
  }

  /// <summary>
  /// The presenter compares LastUserAction with these values cast to int, so member order fixes the
  /// codes; inserting a member shifts every later code.
  /// </summary>
  enum UserActions
  {
    Browse,
    RebuildIndex,
    UpdateIndex,
    StartBrowsing,
    ShowProperties,
    ListItemSelect,
    ListItemActivation,
    BrowseModeChange,
    LanguageChange
  }


  public interface IView {
    event EventHandler ContentChanged;
    event EventHandler UserActionOccurred;
    bool BrowseEnabled { get; set; }
    bool CloudModeSelected { get; set; }
    bool QModel2013Enabled { get; set; }
    /// <summary>
    /// Read when UserActionOccurred fires, so the view must set it before raising that event.
    /// </summary>
    int LastUserAction { get; set; }
    bool PropertiesVisible { get; set; }
    int SelectionAllowance { get; set; }
    string SelectedItem { get; set; }
    void setBusyState(bool busy, string msg);
    void ShowProductPropertiesDlg(ProductInfo info);
    void ShowView();
    void ShowMsg(string msg);
  }

  public interface IModel {
    event EventHandler DataChanged;
    ProductInfo ActiveProductInfo { get; }
    QProductBrowse.CBrowseSettings settings { get; set; }
    QProductBrowse.CloudMode BrowsingSource { get; set; }
    bool FetchSubnodes(string item);
    MagiQpdSrv.CProductSearchItem NodeByItemText(string item);
    bool rebuildContent(out string error);
    void refresh();
    bool updateContent(out int updated, out int deleted, out string error);
    bool setActiveProduct();
    void setActiveLanguage(Language lng);
    void StartUpInit();
  }


  public interface IProperties
  {
    string ActiveProductId { get; set; }
    string ApplicationSymbol { get; set; }
    string DbPath { get; set; }
    MemoryStream SelectionBuffer { get; set; }
    string FlowValue { get; set; }
    Language Lng { get; set; }
    List<Language> LngList { get; set; }
    List<string> ListContent { get; set; }
    string MarketArea { get; set; }
    List<string> MarketAreaList { get; set; }
  }
}
