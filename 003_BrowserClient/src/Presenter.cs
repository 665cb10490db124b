/*
 * Connects an IView to an IModel: changes on either side are copied to the other by reflection,
 * and user actions reported by the view become model calls, index maintenance, the product browser
 * or a folder picker. The synchingModelView flag keeps one copy from triggering the reverse copy
 * through the change events it raises. The constructor subscribes to all three events before
 * StartUpInit, so data changes raised during start-up already reach the view.
 */
using BrowserClient.Properties;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace BrowserClient
{
  public class Presenter
  {
    private IModel model;
    private IView view;
    /// <summary>
    /// Set while a copy between view and model runs; both change handlers and the language case
    /// check it to ignore re-entrant events.
    /// </summary>
    private bool synchingModelView;
    /// <summary>
    /// One dialog is kept for the presenter's lifetime and reused on each Browse.
    /// </summary>
    private FolderBrowserDialog m_openfolder = new FolderBrowserDialog();

    public Presenter(IModel m, IView  v)
    {
      model = m;
      view = v;
      view.ContentChanged += new EventHandler(OnViewContentChanged);
      view.UserActionOccurred += new EventHandler(OnUserActionOccurred);
      model.DataChanged += new EventHandler(OnModelDataChanged);
      synchingModelView = false;
      model.StartUpInit();
    }

    /// <summary>
    /// Copies each readable view property to the model property with the same name and identical
    /// type; unmatched names or differing types are skipped, and a null view value leaves the model
    /// unchanged.
    /// </summary>
    private void SetModelPropertiesFromView()
    {
      PropertyInfo[] viewPropInfos = view.GetType().GetProperties();

      foreach (PropertyInfo viewPropInfo in viewPropInfos)
      {
        if (viewPropInfo.CanRead)
        {
          // do we have a matching property within the model?
          PropertyInfo modelPropInfo = model.GetType().GetProperty(viewPropInfo.Name);
          if (modelPropInfo != null)
          {
            // do the types match
            if (modelPropInfo.PropertyType.Equals(viewPropInfo.PropertyType))
            {
              // convert the value by type
              object val = Convert.ChangeType(viewPropInfo.GetValue(view, null), modelPropInfo.PropertyType);
              // set the val from our view within our model
              if (val != null)
                modelPropInfo.SetValue(model, val, null);
            }
          }
        }
      }
    }

    /// <summary>
    /// Reverse copy into writable view properties, skipping null model values. Both methods reflect
    /// on runtime types, so the form's IProperties members are synced as well.
    /// </summary>
    private void SetViewPropertiesFromModel()
    {
      PropertyInfo[] viewPropInfos = view.GetType().GetProperties();

      foreach (PropertyInfo viewPropInfo in viewPropInfos)
      {
        if (viewPropInfo.CanWrite)
        {
          // do we have a matching property within the model?
          PropertyInfo modelPropInfo = model.GetType().GetProperty(viewPropInfo.Name);
          if (modelPropInfo != null)
          {
            // do the types match
            if (modelPropInfo.PropertyType.Equals(viewPropInfo.PropertyType))
            {
              // make sure our model is not null
              object modelPropVal = modelPropInfo.GetValue(model, null);
              if (modelPropVal != null)
              {
                // convert the value by type (if the types differ, using conversion framework)
                object val = Convert.ChangeType(modelPropVal, viewPropInfo.PropertyType);
                // set the val from our model within our view
                if (val != null)
                  viewPropInfo.SetValue(view, val, null);
              }
            }
          }
        }
      }
    }

    private void OnViewContentChanged(object sender, EventArgs e)
    {
      // prevent model from updating itself and the view
      if (synchingModelView == true)
        return;
      // Reset in finally so an exception while copying doesn't block syncing for good.
      synchingModelView = true;
      try
      {
        SetModelPropertiesFromView();
      }
      finally
      {
        synchingModelView = false;
      }
    }

    private void OnModelDataChanged(object sender, EventArgs e)
    {
      // prevent view from updating itself and the model
      if (synchingModelView == true)
        return;
      synchingModelView = true;
      try
      {
        SetViewPropertiesFromModel();
      }
      finally
      {
        synchingModelView = false;
      }
    }

    private void OnUserActionOccurred(object sender, EventArgs e)
    {
      // LastUserAction is an int, so each case casts a UserActions value; codes without a case are
      // ignored.
      switch (view.LastUserAction) {
        case (int)UserActions.Browse:
          showBrowse();
          break;

        case (int)UserActions.BrowseModeChange:
          handleBrowseModeChange();
          break;

        case (int)UserActions.LanguageChange:
          // Binding the language list during a sync selects its first entry; that is no user's choice.
          if (!synchingModelView)
            model.setActiveLanguage(((IProperties)view).Lng);
          break;

        case (int)UserActions.ListItemActivation:
          var item = view.SelectedItem;
          var fetch_again = model.FetchSubnodes(item); // True means node HAS sub nodes, hence fetch again
          // With no sub nodes the item is a leaf, so the product browser opens for it.
          if (! fetch_again)
          {
            showBrowser();
          }
          break;
       
        case (int)UserActions.ListItemSelect:
          // No selection or a back entry disables Browse; any other node enables it unless it is a
          // discipline.
          if (string.IsNullOrEmpty(view.SelectedItem) || view.SelectedItem.EndsWith(ApplicationModel.backItemStr))
          {
            view.BrowseEnabled = false;
          }
          else
          {
            view.BrowseEnabled = !((model.NodeByItemText(view.SelectedItem)).isDiscipline());
          }
          break;

        case (int)UserActions.RebuildIndex:
          handleIndexAction(false, true);
          break;
       
        case (int)UserActions.ShowProperties:
          showProductProperties();
          break;

        case (int)UserActions.StartBrowsing:
          showBrowser();
          break;

        case (int)UserActions.UpdateIndex:
          handleIndexAction(true, true);
          break;
      }
    }

    /// <summary>
    /// Runs an update or a full rebuild under a busy caption. On success msg becomes a summary,
    /// e.g. 3 updated and 1 deleted gives the success text followed by 3 and 1; on failure it keeps
    /// the model's error text. With prompt false nothing is shown.
    /// </summary>
    void handleIndexAction (bool isUpdate, bool prompt)
    {
      string msg;
      if (isUpdate)
      {
        view.setBusyState(true, Resources.Txt_Caption_Update);
        int updated, deleted;
        if (model.updateContent(out updated, out deleted, out msg))
        {
          msg = Resources.Msg_Update_success + " " + Resources.Msg_updated + " " + updated + ", " + Resources.Msg_Deleted + " " + deleted + ".";
        }
      }
      else
      {
        view.setBusyState(true, Resources.Txt_Caption_Rebuild);
        if (model.rebuildContent(out msg))
        {
          msg = Resources.Msg_Rebuild_success;
        }
      }
      if (prompt)
      {
        view.ShowMsg(msg);
      }
      view.setBusyState(false, Resources.Txt_Caption);
    }

    /// <summary>
    /// Leaving cloud mode runs a silent index update before the refresh; entering cloud mode only
    /// sets the source and refreshes.
    /// </summary>
    void handleBrowseModeChange()
    {
      model.BrowsingSource = view.CloudModeSelected ? QProductBrowse.CloudMode.ENABLED : QProductBrowse.CloudMode.DISABLED;
      if (!(view.CloudModeSelected))
      {
        handleIndexAction (true, false);
      }
      model.refresh ();
    }

    void showBrowser()
    {
      // The product browser is limited to the part class of the selected node.
      var disc_node = model.NodeByItemText(view.SelectedItem);
      var pc_id = disc_node.pcId();

      var filter = new List<int>();
      filter.Add((int)pc_id);
      model.settings.partClassIds = filter;

      model.settings.qmdMaxVersionId = view.QModel2013Enabled ? (short)1306 : (short)0;
      QProductBrowse.Common.CBrowserModule.clientApplication = "Product Browser Standalone";
      // Both enables family and size selection; otherwise only the flag matching the mode is set,
      // and an unknown value leaves both false.
      if (view.SelectionAllowance == (int)BrowserSelectionMode.Both)
      {
        model.settings.familySelectionAllowed = true;
        model.settings.sizeSelectionAllowed = true;
      }
      else {
        model.settings.familySelectionAllowed = view.SelectionAllowance == (int)BrowserSelectionMode.Family;
        model.settings.sizeSelectionAllowed = view.SelectionAllowance == (int)BrowserSelectionMode.Size;
      }

      // Only when show returns true is the active product set, the properties panel shown if that
      // succeeds, and the model's selection buffer handed to the view.
      if (QProductBrowse.CQproductBrowser.show(model.settings))
      {
        if (model.setActiveProduct ()) {
          view.PropertiesVisible = true;
        }

        ((IProperties)view).SelectionBuffer = ((IProperties)model).SelectionBuffer;
      }
      // Runs whatever show returned, so cloud mode is reapplied from the view after every browser
      // session.
      model.settings.cloudMode = view.CloudModeSelected ? QProductBrowse.CloudMode.ENABLED : QProductBrowse.CloudMode.DISABLED;
      model.refresh ();
    }

    void showBrowse()
    {
      m_openfolder.Description = "Browse for local data folder";
      m_openfolder.ShowNewFolderButton = false;
      // Only OK changes DbPath, then silently updates the index and refreshes; Cancel changes
      // nothing.
      if (m_openfolder.ShowDialog() == DialogResult.OK)
      {
        IProperties props = (IProperties)model;
        props.DbPath = m_openfolder.SelectedPath;
        handleIndexAction (true, false);
        model.refresh ();
      }
    }

    void showProductProperties()
    {
      view.ShowProductPropertiesDlg(model.ActiveProductInfo);
    }
  }
}
