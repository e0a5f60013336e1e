using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

using Encore.Logger;
using Encore.Utilities;

using EncoreLite.DAL;

using EncoreLite.DataContainers;
using EncoreLite.DataContainers.ListManagement;

using Obtedex.EncoreBasic.Infrastructure.Utilities;
using Obtedex.EncoreBasic.InfrastructureViewInterface;
using Obtedex.EncoreBasic.OrganizationViewInterface;
using Obtedex.EncoreBasic.OrganizationPresenter.Properties;

namespace Obtedex.EncoreBasic.OrganizationPresenter {
  /// <summary>
  /// Allows add or deletion of a specific list. 
  /// 
  /// Presenter for the List View.
  /// </summary>
  public class ListViewPresenter {
    private const string USER_ACCESSORY_LIST_FILE = @"Accessory.bin";
    private const string USER_HUMIDIFIER_LIST_FILE = @"Humidifier.bin";
    private const string USER_MASK_LIST_FILE = @"Mask.bin";

    private IListView _view = null;

    private ListViewPresenter _listViewPresenter;
    private ResourceManager _resourceManager;

    /// <summary>
    /// Constructor for ListViewPresenter
    /// </summary>
    /// <param name="view">A list view associated with this presenter</param>
    public ListViewPresenter(IListView view) {
      _view = view;
      // The base name must match the embedded resources name exactly, or GetString throws
      // MissingManifestResourceException.
      _resourceManager = new ResourceManager("Obtedex.EncoreBasic.OrganizationPresenter.Properties.Resources", typeof(ListViewPresenter).Assembly);
      InitializeLists();
    }

    /// <summary>
    /// Constructor for ListViewPresenter to handle Add Lists Dialog
    /// </summary>
    /// <param name="view">A list view associated with this presenter</param>
    /// <param name="listViewPresenter">The existing ListViewPresenter from which values will be derived</param>
    public ListViewPresenter(IListView view, ListViewPresenter listViewPresenter)
      : this(view) {
      // The parent is assigned after this(view) has already run InitializeLists. The chained
      // constructor must not depend on ListType or ListItems.
      _listViewPresenter = listViewPresenter;      
    }

    /// <summary>
    /// Build list of List Types, sets child views and tells them to bind.
    /// </summary>
    private void InitializeLists() {
      try {

        // The list types are built from every member of ListTypes, in the order Enum.GetValues
        // returns them.
        List<GenericListItem> listTypes = PopulateListFromEnum(typeof(ListTypes));
        _view.SetListTypes(listTypes);
      } catch (Exception e) {
        // Failures are logged and shown in the info area instead of propagating out of the
        // constructor.
        Log.LogError(e.Message, MethodBase.GetCurrentMethod().DeclaringType);
        _view.InfoText = Properties.Resources.ListTypesGetDataError_Unknown;
        _view.InfoForeColor = EncoreBasicColor.ErrorForeColor;
        _view.InfoBackColor = EncoreBasicColor.ErrorBackColor;
      }
    }

    /// <summary>
    /// Converts enumeration values to a List of GenericListItem objects.
    /// </summary>
    /// <param name="enumType">The Enumeration Type to get values from.</param>
    /// <returns> A List of GenericListItem objects</returns>
    private List<GenericListItem> PopulateListFromEnum(Type enumType) {
      List<GenericListItem> list = new List<GenericListItem>();
      Array enumValues = Enum.GetValues(enumType);
      TypeConverter enumConverter = TypeDescriptor.GetConverter(enumType);
      for (int i = 0; i < enumValues.Length; i++) {
        // DataID is the underlying numeric value of the member. The text comes from the enum's
        // TypeConverter, so a custom converter controls what the list shows.
        int dataId = Convert.ToInt32(Enum.Parse(enumType, enumValues.GetValue(i).ToString()));
        string value = enumConverter.ConvertToString(Enum.Parse(enumType, enumValues.GetValue(i).ToString()));
        list.Add(new GenericListItem(dataId, value));
      }
      return list;
    }

    /// <summary>
    /// Check to see if the item being added/modified already exists on the grid.
    /// If it exists, do not allow operation.
    /// </summary>
    /// <param name="listItems">List of items to test against</param>
    /// <param name="itemToTest">string value of the item being added/modified.</param>
    /// <param name="itemId">the Id of the item being added/modified</param>
    /// <returns>bool indicating success/failure</returns>
    public bool IsDuplicate(IList<EncoreListItem> listItems, string itemToTest, Guid itemId) {
      if(listItems == null) {
        throw new ArgumentNullException("listItems");
      }
      foreach(EncoreListItem listItem in listItems) {
        if (listItem.DataValue == itemToTest) {
          // A match by text counts as a duplicate when it belongs to a different entry, or when
          // the tested item is new (empty Guid). Editing an entry without changing its text
          // matches only itself, so it passes. Adding "Nasal" when "Nasal" already exists is
          // refused.
          if (listItem.DataID != itemId || itemId == Guid.Empty) {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Check to see if the item being added/modified already exists on the grid.  Called by ListView.
    /// If it exists, do not allow operation.
    /// </summary>
    /// <param name="itemToTest"></param>
    /// <param name="itemId"></param>
    /// <returns>bool indicating success/failure</returns>
    public bool IsDuplicate(string itemToTest, Guid itemId) {
      return IsDuplicate(ListItems, itemToTest, itemId);
    }

    /// <summary>    
    /// Create a list of the current items with their sort order set to their position
    /// </summary>  
    public virtual IList<EncoreListItem> GetCopyOfListItems() {
      int position = 0;

      IList<EncoreListItem> copyOfListItems = new List<EncoreListItem>();
      foreach (EncoreListItem item in ListItems) {
        // This writes SortOrder back onto the same item objects the view holds. Only the list
        // container is new. The grid items therefore take their row position as sort order: the
        // first row gets 0, the second 1, and so on.
        item.SortOrder = position;
        position++;
        copyOfListItems.Add(item);
      }
      return copyOfListItems;
    }

    /// <summary>
    /// Reads the items of the specified list type and sends them to the view.
    /// </summary>
    /// <param name="listTypeID">The type of list to read.</param>
    public void GetListData(int listTypeID) {
      try {
        // Enum.ToObject does not reject undefined numbers. An unknown ID matches no case, and the
        // view receives an empty list.
        ListTypes selectedList = (ListTypes)Enum.ToObject(typeof(ListTypes), listTypeID);
        IList<EncoreListItem> listItems = new List<EncoreListItem>();        
        switch (selectedList) {
          case ListTypes.Accessory:
            AccessoryList accessoryList = AccessoryList.Factory();
            accessoryList.Sort();
            foreach (AccessoryData ad in accessoryList) {
              EncoreListItem item = new EncoreListItem();
              item.DataID = ad.EquipmentGuid;
              item.DataValue = ad.Description;
              item.Active = ad.Active;
              item.SortOrder = ad.SortOrder;
              listItems.Add(item);
            }
            break;
          case ListTypes.Mask:
            MaskList maskList = MaskList.Factory();
            maskList.Sort();
            foreach (MaskData md in maskList) {
              EncoreListItem item = new EncoreListItem();
              item.DataID = md.EquipmentGuid;
              item.DataValue = md.Description;
              item.Active = md.Active;
              item.SortOrder = md.SortOrder;
              listItems.Add(item);
            }
            break;
          case ListTypes.Humidifier:
            HumidifierList humidifierList = HumidifierList.Factory();
            humidifierList.Sort();
            foreach (HumidifierData hd in humidifierList) {
              EncoreListItem item = new EncoreListItem();
              item.DataID = hd.EquipmentGuid;
              item.DataValue = hd.Description;
              item.Active = hd.Active;
              item.SortOrder = hd.SortOrder;
              listItems.Add(item);
            }
            break;
          case ListTypes.Device:
            DeviceList deviceList = DeviceList.Factory();
            deviceList.Sort();
            foreach(DeviceData dd in deviceList) {
              // Devices not supported in the current country are left out of the grid entirely.
              // They can never be reordered or edited from here.
              if(dd.SupportedInCountry) {
                EncoreListItem item = new EncoreListItem();
                item.DataID = dd.EquipmentGuid;
                item.DataValue = dd.Description;
                item.Active = dd.Active;
                item.SortOrder = dd.SortOrder;
                listItems.Add(item);
              }              
            }
            break;
          case ListTypes.Physician:
            PhysicianList physicianList = PhysicianList.Factory();
            foreach (PhysicianData pd in physicianList) {              
              EncoreListItem item = new EncoreListItem();
              item.DataID = pd.PhysicianGuid;
              item.DataValue = pd.LastName + ", " + pd.FirstName;
              listItems.Add(item);
            }
            break;
        }
        //send the resulting collection to the view to update the grid.  
        _view.ListItems = listItems;
      } catch (Exception e) {
        Log.LogError(e.Message, MethodBase.GetCurrentMethod().DeclaringType);
        _view.InfoText = Properties.Resources.ListTypesGetDataError_Unknown;
        _view.InfoForeColor = EncoreBasicColor.ErrorForeColor;
        _view.InfoBackColor = EncoreBasicColor.ErrorBackColor;
      }
    }

    /// <summary>
    /// Displays the default informational prompt indicating to select a list type.
    /// </summary>
    public void DisplayDefaultInfoText() {
      DisplayInfoMessage("DisplayListsView_InitialText");
    }

    /// <summary>
    /// Used only when switching to the physician panel. Due to the different
    /// handling of this tab vs. all the others, this is required to blank the
    /// message and leave it empty when switching to the physician panel.
    /// </summary>
    public void DisplayPhysicianInfoText() {
      _view.InfoText = String.Empty;
      _view.InfoForeColor = EncoreBasicColor.InfoText;
      _view.InfoBackColor = EncoreBasicColor.Solstice;
    }

    /// <summary>
    /// Displays informational text to the view based on the value of the messageCode
    /// </summary>
    /// <param name="messageCode">the string resource of the message code to display</param>
    public void DisplayInfoMessage(string messageCode) {
      // An unknown code makes GetString return null, which leaves the info text without a message.
      _view.InfoText = _resourceManager.GetString(messageCode);
      _view.InfoForeColor = EncoreBasicColor.InfoText;
      _view.InfoBackColor = EncoreBasicColor.Solstice;
    }

    /// <summary>
    /// Displays a success message in the view.
    /// </summary>
    public void DisplaySuccessMessage(string successMessageCode) {
      _view.InfoText = _resourceManager.GetString(successMessageCode);
      _view.InfoForeColor = EncoreBasicColor.SuccessForeColor;
      _view.InfoBackColor = EncoreBasicColor.SuccessBackColor;
    }

    /// <summary>
    /// Displays an error message to the view
    /// </summary>
    /// <param name="errorCode">the error code of the string resource to display</param>
    public void DisplayErrorMessage(string errorCode) {
      _view.InfoText = _resourceManager.GetString(errorCode);
      _view.InfoForeColor = EncoreBasicColor.ErrorForeColor;
      _view.InfoBackColor = EncoreBasicColor.ErrorBackColor;
    }

    /// <summary>  
    /// Save a list with sort order according to the current list type
    /// </summary>  
    public bool SaveList(IList<EncoreListItem> listItems) {
      try {  
        // There is no default case. An unlisted list type saves nothing and still falls through to
        // the success message.
        switch (ListType) {
          case ListTypes.Accessory:
            SaveAccessoryList(listItems);
            break;
          case ListTypes.Humidifier:
            SaveHumidifierList(listItems);
            break;
          case ListTypes.Mask:
            SaveMaskList(listItems);
              break;
          case ListTypes.Physician:
              SavePhysicianList(listItems);
              break;
          case ListTypes.Device:
              SaveDeviceList(listItems);
              break;
        }      
      } catch (Exception e) {
        Log.LogError(e.Message, MethodBase.GetCurrentMethod().DeclaringType);
        _view.InfoText = Properties.Resources.SaveListError_Unknown;
        _view.InfoForeColor = EncoreBasicColor.ErrorForeColor;
        _view.InfoBackColor = EncoreBasicColor.ErrorBackColor;
        return false;
      }
      //only success is after the try and the logic here won't ever be reached if the exception is triggered.
      Log.LogDebug(Properties.Resources.ListSaveSuccess, MethodBase.GetCurrentMethod().DeclaringType);
      _view.InfoText = Properties.Resources.ListSaveSuccess;
      _view.InfoForeColor = EncoreBasicColor.SuccessForeColor;
      _view.InfoBackColor = EncoreBasicColor.SuccessBackColor;
      return true;
    }

    /// <summary>
    /// Gets all settings from the Setting Table
    /// </summary>
    public SettingsData GetSettings() {
      return Settings.Factory().Data;
    }

    /// <summary>
    /// The type of list that is to be manipulated.  The type of list determines the type of list data to be display
    /// in the grid.  
    /// </summary>
    public ListTypes ListType {
      // A dialog presenter built with a parent reads the list type and items from the parent's
      // view. Duplicate checks and saves then work against the main grid, not the dialog's own
      // view.
      get {
        if(_listViewPresenter == null) {
          return _view.ListType;
        }
        return _listViewPresenter.ListType;
      }
    }

    /// <summary>
    /// A list of the current list items to save.
    /// </summary>
    public IList<EncoreListItem> ListItems {
      get {
        if(_listViewPresenter == null) {
          return _view.ListItems;
        }
        return _listViewPresenter.ListItems;
      }
    }

    /// <summary>
    /// This method is used to save or update the Device list.  It does not support add/deletion of items to the list
    /// because any new "device" would have to have all of its supporting infrastructure added to the Encore product.
    /// Deleting is not an option because it would leave hanging references.
    /// </summary>
    /// <param name="listItems"></param>
    private void SaveDeviceList(IList<EncoreListItem> listItems) {
      DeviceList list = DeviceList.Factory();
      // Devices are only updated, never inserted. Every DataID in listItems must be a device
      // GetDevice can find.
      foreach (EncoreListItem listItem in listItems) {
        //read the item to be updated.
        DeviceData ed = list.GetDevice(listItem.DataID);
        //update the data.
        ed.Active = listItem.Active;
        ed.EquipmentGuid = listItem.DataID;
        ed.Description = listItem.DataValue;
        ed.SortOrder = listItem.SortOrder;
        //save the changes
        list.UpdateDevice(ed);
      }
    }

    /// <summary>    
    /// Save an accessory list with sort order
    /// </summary>  
    private static void SaveAccessoryList(IList<EncoreListItem> listItems) {
      foreach (EncoreListItem listItem in listItems) {
        // An empty Guid marks a row added in the grid. A fresh Guid is generated for storage, but
        // the grid item keeps Guid.Empty until the list is read again.
        if(listItem.DataID == Guid.Empty)  {
          //this is an insert operation
          try {
            // A fresh list is obtained for every item, so each add or update goes through its own
            // list instance.
            AccessoryList list = AccessoryList.Factory();
            AccessoryData ed = new AccessoryData();
            ed.Active = listItem.Active;
            ed.EquipmentGuid = Guid.NewGuid();  //new guid guaranteed to be unique.
            ed.SortOrder = listItem.SortOrder;
            ed.Description = listItem.DataValue;            
            list.AddAccessory(ed);
          } catch (Exception) {
            throw;
          }
        } else {
          //this is an update operation
          try {
            AccessoryList list = AccessoryList.Factory();
            AccessoryData ed = new AccessoryData();
            ed.Active = listItem.Active;
            ed.EquipmentGuid = listItem.DataID;
            ed.Description = listItem.DataValue;
            ed.SortOrder = listItem.SortOrder;
            list.UpdateAccessory(ed);
          } catch (Exception) {
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Saves the humidifier list
    /// </summary>
    /// <param name="listItems"></param>
    private static void SaveHumidifierList(IList<EncoreListItem> listItems) {
      foreach (EncoreListItem listItem in listItems) {
        if (listItem.DataID == Guid.Empty) {
          //this is an insert operation
          try {
            HumidifierList list = HumidifierList.Factory();
            HumidifierData ed = new HumidifierData();
            ed.Active = listItem.Active;
            ed.EquipmentGuid = Guid.NewGuid();  //new guid guaranteed to be unique.
            ed.SortOrder = listItem.SortOrder;
            ed.Description = listItem.DataValue;
            list.AddHumidifier(ed);
          } catch (Exception) {
            throw;
          }
        } else {
          //this is an update operation
          try {
            HumidifierList list = HumidifierList.Factory();
            HumidifierData ed = new HumidifierData();
            ed.Active = listItem.Active;
            ed.EquipmentGuid = listItem.DataID;
            ed.Description = listItem.DataValue;
            ed.SortOrder = listItem.SortOrder;
            list.UpdateHumidifier(ed);
          } catch (Exception) {
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Saves the Mask List
    /// </summary>
    /// <param name="listItems"></param>
    private static void SaveMaskList(IList<EncoreListItem> listItems) {
      foreach (EncoreListItem listItem in listItems) {
        if (listItem.DataID == Guid.Empty) {
          //this is an insert operation
          try {
            MaskList list = MaskList.Factory();
            MaskData ed = new MaskData();
            ed.Active = listItem.Active;
            ed.EquipmentGuid = Guid.NewGuid();  //new guid guaranteed to be unique.
            ed.SortOrder = listItem.SortOrder;
            ed.Description = listItem.DataValue;
            list.AddMask(ed);
          } catch (Exception) {
            throw;
          }
        } else {
          //this is an update operation
          try {
            MaskList list = MaskList.Factory();
            MaskData ed = new MaskData();
            ed.Active = listItem.Active;
            ed.EquipmentGuid = listItem.DataID;
            ed.Description = listItem.DataValue;
            ed.SortOrder = listItem.SortOrder;
            list.UpdateMask(ed);
          } catch (Exception) {
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Saves the Physician List.  Note that this list never adds a new item because the new items
    /// are added by another part of the encore software.  The implementation of this function 
    /// still has to handle new additions to avoid any potential problems.
    /// </summary>
    /// <param name="listItems"></param>
    private static void SavePhysicianList(IList<EncoreListItem> listItems) {
      foreach (EncoreListItem listItem in listItems) {
        if (listItem.DataID == Guid.Empty) {
          //this is an insert operation
          try {
            PhysicianList list = PhysicianList.Factory();
            PhysicianData ed = new PhysicianData();
            ed.PhysicianGuid = Guid.NewGuid();  //new guid guaranteed to be unique.
            ed.LastName = listItem.DataValue;
            list.AddPhysician(ed);
            list.Save();
          } catch (Exception) {
            throw;
          }
        } else {
          //this is an update operation
          try {
            PhysicianList list = PhysicianList.Factory();
            PhysicianData ed = list.GetPhysician(listItem.DataID);
            list.UpdatePhysician(ed);
          } catch (Exception) {
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Gets the Physician List and presents it to the view for display.
    /// </summary>
    public void ShowPhysicianListRequested() {
      PhysicianList physicianList = PhysicianList.Factory();
      //copy the list to avoid modifying the original data.
      IList<PhysicianData> listItems = new List<PhysicianData>(physicianList.Physicians.Values);
      _view.ShowPhysicians(listItems);
    }

    /// <summary>
    /// Deletes a given physician and refreshes the physician display.
    /// </summary>
    /// <param name="physicianGuid"></param>
    /// <returns></returns>
    public bool DeletePhysician(Guid physicianGuid) {
      bool returnVal = false;
      try {
        PhysicianList list = PhysicianList.Factory();
        list.DeletePhysician(physicianGuid);
        // This is set before the refresh. If only the refresh throws, the method still reports the
        // delete as done.
        returnVal = true;
        //refresh the current dataview.
        //copy the list to avoid modifying the original data.
        IList<PhysicianData> physicianList = new List<PhysicianData>(list.Physicians.Values);
        _view.ShowPhysicians(physicianList);
      } catch (Exception ex) {
        // Any failure is logged and reported only through the false return. The view gets no error
        // text from here.
        Log.LogError("Error deleting physician: " + physicianGuid.ToString(), ex, MethodBase.GetCurrentMethod().DeclaringType);
      }
      return returnVal;
    }
  }
}
