/*
 * Drives a dialog that adds a new item to, or edits one item of, a list held by a
 * ListViewPresenter. An empty item id means add mode and any other id means editing that item.
 * Load sets the title, the item-type name and the starting description. Save trims the text,
 * rejects duplicates through the list presenter, builds only the new or changed items in
 * GetListItemsToSave and hands them to SaveList. Messages come from resource keys chosen by list
 * type (accessory, humidifier, mask) and by add or edit mode, and are shown with error, info or
 * success color pairs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Text;

using Obtedex.EncoreBasic.Infrastructure.Utilities;
using Obtedex.EncoreBasic.OrganizationViewInterface;
using EncoreLite.DataContainers;

using EncoreLite.DataContainers.ListManagement;

namespace Obtedex.EncoreBasic.OrganizationPresenter
{
    public class DescriptionPresenter
    {
        #region Fields

        /// <summary>
        /// Used for resource keys chosen at run time by the properties below; fixed messages use
        /// the generated Resources class directly.
        /// </summary>
        ResourceManager _resourceManager = new ResourceManager("Obtedex.EncoreBasic.OrganizationPresenter." +
            "Properties.Resources", typeof(DescriptionPresenter).Assembly);
        IDescriptionView _view;
        ListViewPresenter _listViewPresenter;
        /// <summary>
        /// Set by Save and cleared by DisplayCancelOpMessage; read through SuccessfulOperation.
        /// </summary>
        bool _successfulOperation;
        /// <summary>
        /// Guid.Empty here is what IsNewItem tests, so the constructor's itemId alone decides add
        /// versus edit mode.
        /// </summary>
        Guid _itemId = Guid.Empty;
        #endregion

        #region Constructors
        public DescriptionPresenter(ListViewPresenter listViewPresenter, IDescriptionView view, Guid itemId)
        {
            _listViewPresenter = listViewPresenter;
            _view = view;
            _itemId = itemId;
        }
        #endregion

        #region Methods
        public void Load()
        {
            // The title key depends on mode and list type; for example, editing a Mask item reads
            // "TitleForEdit_Mask".
            _view.SetTitle(_resourceManager.GetString(Title));
            _view.SetItemName(ItemName);
            _view.Description = _view.InitialDescription;
            // Save starts enabled only when the initial description has non-whitespace text; for
            // example, "  " trims to "" and leaves Save disabled.
            _view.SaveEnabled = !string.IsNullOrEmpty(_view.InitialDescription) && !string.IsNullOrEmpty(_view.InitialDescription.Trim());
            DisplayInitialText();
        }

        /// <summary>
        /// Returns only the items to persist, not the whole list, working on a copy from the list
        /// presenter. In add mode one new active item with an empty id is appended, with a sort
        /// order equal to the current count; with 5 existing items it gets sort order 5. In edit
        /// mode the matching item takes the new description and a separate copy of its id, value,
        /// active flag and sort order is returned.
        /// </summary>
        public IList<EncoreListItem> GetListItemsToSave()
        {
            IList<EncoreListItem> listItems = _listViewPresenter.GetCopyOfListItems();
            IList<EncoreListItem> listItemsSaved = new List<EncoreListItem>();
            if (IsNewItem)
            {
                EncoreListItem newItem = new EncoreListItem(Guid.Empty, _view.Description, true, listItems.Count);
                listItems.Add(newItem);
                listItemsSaved.Add(newItem);
            }
            else
            {
                //If we are editing
                foreach (EncoreListItem item in listItems)
                {
                    // Both edit branches need a matching id and a stored value equal to the
                    // initial description, and both produce the same copy; they differ only in
                    // whether the text changed. If the stored value no longer equals the initial
                    // description, the result is empty.
                    if (item.DataValue == _view.InitialDescription && item.DataValue != _view.Description &&
                        item.DataID == _itemId)
                    {
                        item.DataValue = _view.Description;
                        EncoreListItem editedItem = new EncoreListItem(item.DataID, item.DataValue, item.Active, item.SortOrder);
                        listItemsSaved.Add(editedItem);
                    }
                    else if (item.DataValue == _view.InitialDescription && item.DataValue == _view.Description &&
                        item.DataID == _itemId)
                    {//This case is for the active flag was changed, but the description stayed the same
                        item.DataValue = _view.Description;
                        EncoreListItem editedItem = new EncoreListItem(item.DataID, item.DataValue, item.Active, item.SortOrder);
                        listItemsSaved.Add(editedItem);
                    }
                }
            }
            return listItemsSaved;
        }

        /// <summary>
        /// Trimming first makes the duplicate check and the saved value use the same text; for
        /// example, " Nasal " is checked and saved as "Nasal". A duplicate returns false at once
        /// with its message, no save, and the flag left false.
        /// </summary>
        public bool Save()
        {
            _successfulOperation = false;
            _view.Description = _view.Description.Trim();
            IList<EncoreListItem> listItems = _listViewPresenter.GetCopyOfListItems();

            if (_listViewPresenter.IsDuplicate(listItems, _view.Description, _itemId))
            {
                DisplayDuplicatesMessage();
                return false;
            }

            // The copy is replaced by the filtered items, so SaveList receives only the new or
            // edited entries.
            listItems = GetListItemsToSave();
            _successfulOperation = _listViewPresenter.SaveList(listItems);
            if (_successfulOperation)
            {
                DisplaySuccessMessage();
            }
            else
            {
                DisplaySaveDataFailureMessage();
            }
            return _successfulOperation;
        }

        public void DisplayCancelOpMessage()
        {
            _successfulOperation = false;
            // Clearing the flag makes SuccessfulOperation read false after a cancel, even if an
            // earlier Save succeeded.
            DisplayErrorMessage(_resourceManager.GetString(CancelOpMessageId));
        }

        public void DisplayDescriptionRequiredError()
        {
            DisplayErrorMessage(OrganizationPresenter.Properties.Resources.DescriptionFieldRequired_Error);
        }
        public void DisplayDuplicatesMessage()
        {
            DisplayErrorMessage(_resourceManager.GetString(DuplicatesMessageCode));
        }
        // Handles external ID duplicates...
        public void DisplayExternalIdMessage()
        {
            DisplayErrorMessage(_resourceManager.GetString(UniqueExternalIDCode));
        }
        public void DisplayInitialText()
        {
            DisplayInfoMessage(OrganizationPresenter.Properties.Resources.Description_InitialText);
        }
        public void DisplaySaveDataFailureMessage()
        {
            DisplayErrorMessage(_resourceManager.GetString(SaveDataError_Unknown));
        }
        public void DisplaySuccessMessage()
        {
            DisplaySuccessMessage(_resourceManager.GetString(SuccessMessageCode));
        }

        /// <summary>
        /// Error, info and success messages differ only in the color pair set with the text.
        /// </summary>
        private void DisplayErrorMessage(string error)
        {
            _view.InfoText = error;
            _view.InfoForeColor = EncoreBasicColor.ErrorForeColor;
            _view.InfoBackColor = EncoreBasicColor.ErrorBackColor;
        }

        private void DisplayInfoMessage(string message)
        {
            _view.InfoText = message;
            _view.InfoForeColor = EncoreBasicColor.InfoText;
            _view.InfoBackColor = EncoreBasicColor.Solstice;
        }

        private void DisplaySuccessMessage(string successMessage)
        {
            _view.InfoText = successMessage;
            _view.InfoForeColor = EncoreBasicColor.SuccessForeColor;
            _view.InfoBackColor = EncoreBasicColor.SuccessBackColor;
        }
        #endregion
        
        #region Properties
        public bool SuccessfulOperation { get { return _successfulOperation; } }

        private bool IsNewItem 
        {
            get 
            {
                return (_itemId == Guid.Empty);
            }
        }
        private string ItemName
        {
            get
            {
                // If no converter is found the item name is null; otherwise the list presenter's
                // ListType value is turned into a string.
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(ListTypes));
                if (converter != null)
                {
                    return converter.ConvertToString(_listViewPresenter.ListType);
                }
                return null;
            }
        }
        private string SaveSuccess 
        {
            get 
            {
                // This and the other per-type key properties return an empty key for any ListTypes
                // value other than Accessory, Humidifier or Mask.
                switch (_listViewPresenter.ListType)
                {
                    case ListTypes.Accessory:
                        return "SaveDataSuccess_Accessory";
                    case ListTypes.Humidifier:
                        return "SaveDataSuccess_Humidifier";
                    case ListTypes.Mask:
                        return "SaveDataSuccess_Mask";
                    default:
                        return string.Empty;
                }
            }
        }
        private string EditSuccess
        {
            get 
            {
                switch (_listViewPresenter.ListType)
                {
                    case ListTypes.Accessory:
                        return "EditDataSuccess_Accessory";
                    case ListTypes.Humidifier:
                        return "EditDataSuccess_Humidifier";
                    case ListTypes.Mask:
                        return "EditDataSuccess_Mask";
                    default:
                        return string.Empty;
                }
            }
        }
        /// <summary>
        /// New items use the save-success key and existing items the edit-success key; for example,
        /// a new Humidifier item reads "SaveDataSuccess_Humidifier".
        /// </summary>
        private string SuccessMessageCode
        {
            get
            {
                if (IsNewItem)
                {
                    return SaveSuccess;
                }
                else
                {
                    return EditSuccess;
                }
            }
        }
        private string SaveDataError_Unknown
        {
            get
            {
                switch (_listViewPresenter.ListType)
                {
                    case ListTypes.Accessory:
                        return "SaveDataErrorUnknown_Accessory";
                    case ListTypes.Humidifier:
                        return "SaveDataErrorUnknown_Humidifier";
                    case ListTypes.Mask:
                        return "SaveDataErrorUnknown_Mask";
                    default:
                        return string.Empty;
                }
            }
        }
        private string DuplicatesMessageCode
        {
            get
            {
                switch (_listViewPresenter.ListType)
                {
                    case ListTypes.Accessory:
                        return "DuplicatesMessageCode_Accessory";
                    case ListTypes.Humidifier:
                        return "DuplicatesMessageCode_Humidifier";
                    case ListTypes.Mask:
                        return "DuplicatesMessageCode_Mask";
                    default:
                        return string.Empty;
                }
            }
        }
        /// <summary>
        /// Used by DisplayExternalIdMessage, which nothing in Save calls.
        /// </summary>
        private string UniqueExternalIDCode
        {
            get
            {
                switch (_listViewPresenter.ListType)
                {
                    case ListTypes.Accessory:
                        return "SaveErrorListExternalID_Accessory";
                    case ListTypes.Humidifier:
                        return "SaveErrorListExternalID_Humidifier";
                    case ListTypes.Mask:
                        return "SaveErrorListExternalID_Mask";
                    default:
                        return string.Empty;
                }
            }
        }   
        /// <summary>
        /// Picks the add or edit cancel key by mode; for example, cancelling an edit of an
        /// Accessory reads "EditItemCancelOp_Accessory".
        /// </summary>
        private string CancelOpMessageId
        {
            get
            {
                if (IsNewItem)
                {
                    return AddItemCancelOp;
                }
                else
                {
                    return EditItemCancelOp;
                }
            }
        }
        private string AddItemCancelOp
        {
            get
            {
                switch (_listViewPresenter.ListType)
                {
                    case ListTypes.Accessory:
                        return "AddItemCancelOp_Accessory";
                    case ListTypes.Humidifier:
                        return "AddItemCancelOp_Humidifier";
                    case ListTypes.Mask:
                        return "AddItemCancelOp_Mask";
                    default:
                        return string.Empty;
                }
            }
        }
        private string EditItemCancelOp
        {
            get
            {
                switch (_listViewPresenter.ListType)
                {
                    case ListTypes.Accessory:
                        return "EditItemCancelOp_Accessory";
                    case ListTypes.Humidifier:
                        return "EditItemCancelOp_Humidifier";
                    case ListTypes.Mask:
                        return "EditItemCancelOp_Mask";
                    default:
                        return string.Empty;
                }
            }
        }
        /// <summary>
        /// Picks between the add and edit title keys by mode, and Load passes the key to the
        /// resource manager.
        /// </summary>
        private string Title
        {
            get
            {
                if (IsNewItem)
                {
                    return TitleForAdd;
                }
                else
                {
                    return TitleForEdit;
                }
            }
        }
        private string TitleForAdd
        {
            get
            {
                switch (_listViewPresenter.ListType)
                {
                    case ListTypes.Accessory:
                        return "TitleForAdd_Accessory";
                    case ListTypes.Humidifier:
                        return "TitleForAdd_Humidifier";
                    case ListTypes.Mask:
                        return "TitleForAdd_Mask";
                    default:
                        return string.Empty;
                }
            }
        }
        private string TitleForEdit
        {
            get
            {
                switch (_listViewPresenter.ListType)
                {
                    case ListTypes.Accessory:
                        return "TitleForEdit_Accessory";
                    case ListTypes.Humidifier:
                        return "TitleForEdit_Humidifier";
                    case ListTypes.Mask:
                        return "TitleForEdit_Mask";
                    default:
                        return string.Empty;
                }
            }
        }
       
       
        #endregion
    }
}
