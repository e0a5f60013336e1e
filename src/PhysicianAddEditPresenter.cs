using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

using Encore.DataContainers;
using Encore.Logger;

using EncoreLite.DataContainers;

using Obtedex.EncoreBasic.Infrastructure.Utilities;
using Obtedex.EncoreBasic.InfrastructureViewInterface;
using Obtedex.EncoreBasic.OrganizationViewInterface;
using Obtedex.EncoreBasic.OrganizationPresenter.Properties;

using Encore.Utilities;

using EncoreLite.DAL;

namespace Obtedex.EncoreBasic.OrganizationPresenter {
  /// <summary>
  /// Presenter for the PhysicianAddEditView.
  /// </summary>
  public class PhysicianAddEditPresenter {
    private IPhysicianAddEditView _view;
    private PhysicianList _list;
    private ResourceManager _resourceManager;
    private bool _successfulOperation;

    /// <summary>
    /// Constructor for The Add/Edit Presenter
    /// </summary>
    /// <param name="view">The PhysicianAddEditView that is associated with this presenter</param>
    public PhysicianAddEditPresenter(IPhysicianAddEditView view) {
      _view = view;
      _list = PhysicianList.Factory();
      _resourceManager = new ResourceManager("Obtedex.EncoreBasic.OrganizationPresenter.Properties.Resources", typeof(PhysicianAddEditPresenter).Assembly);
    }

    /// <summary>
    /// Gets the specialty list and updates the Add/Edit View
    /// </summary>
    public void GetSpecialtyList() {
      IList<GenericListItem> specialityList = PresenterUtilities.PopulateListFromEnum(typeof(PhysicianSpecialty));
      specialityList = FilterAndOrderTheSpecialities(specialityList);

      // Make a reference to a dummy member..
      GenericListItem dummySpecialityMember = null;

      // Find out if there is an item in the list with value 0.
      foreach (GenericListItem speciality in specialityList) {
        // Only the first item with DataID 0 is removed. The list has already been filtered to the
        // specialties named in FilterAndOrderTheSpecialities.
        if (speciality.DataID == 0) {
          dummySpecialityMember = speciality;
          break;
        }
      }

      // We need to remove this, since we don't want to show it in the specialty
      // drop down list.
      if (null != dummySpecialityMember) {
        specialityList.Remove(dummySpecialityMember);
      }

      _view.SetSpecialtyList(specialityList);
    }

    /// <summary>
    /// Get the countries list for display in the Add/Edit View
    /// </summary>
    public void GetCountryList() {
      // Every Country member is offered, unfiltered and in Enum.GetValues order.
      IList<GenericListItem> countryList = PresenterUtilities.PopulateListFromEnum(typeof(Country));
      _view.SetCountriesList(countryList);
    }

    /// <summary>
    /// Gets the Physician information and updates the Add/Edit View
    /// </summary>
    /// <param name="physicianGuid">Guid of the physician to get information about</param>
    public void GetPhysicianInfo(Guid physicianGuid) {
      PhysicianData physician = _list.GetPhysician(physicianGuid);
      _view.SetPhysicianInfo(physician);
    }

    /// <summary>
    /// Save the physician. If the physician already exists, it is an update; otherwise, we need to add.
    /// </summary>
    /// <returns></returns>
    public bool Save() {
      // Reset first, so SuccessfulOperation never reports a previous call's result.
      _successfulOperation = false;
      PhysicianData physician = _view.GetPhysicianInfo();
      // Whether to update or add depends only on whether the Guid is already a key. AddPhysician
      // and UpdatePhysician run outside the try, so their exceptions reach the caller. Only a
      // failing Save returns false.
      if (_list.Physicians.ContainsKey(physician.PhysicianGuid)) {
        _list.UpdatePhysician(physician);
      } else {
        _list.AddPhysician(physician);
      }
      
      try {
        _list.Save();
        _successfulOperation = true;
      } catch (Exception e) {
        Log.LogError("Error saving physician.", e, MethodBase.GetCurrentMethod().DeclaringType);
      }

      return _successfulOperation;
    }

    /// <summary>
    /// Determines what country to set the new Physician to by default based on the current region of the system
    /// </summary>
    public void SetDefaultCountry() {
      //get the system country from globalization.
      string countryString = RegionInfo.CurrentRegion.ThreeLetterISORegionName;
      Country country = Utility.EnumTypeTo<Country>(countryString);
      _view.SetCountry(country);
    }

    /// <summary>
    /// method to determine if a given address is valid
    /// </summary>
    /// <param name="address"></param>
    /// <returns></returns>
    public bool IsAddressValid(AddressData address) {
      return PresenterUtilities.IsValidAddress(address);
    }

    /// <summary>
    /// Displays an error message to the view
    /// </summary>
    /// <param name="error">the error text to display</param>
    private void DisplayErrorMessage(string error) {
      _view.InfoText = error;
      _view.InfoForeColor = EncoreBasicColor.ErrorForeColor;
      _view.InfoBackColor = EncoreBasicColor.ErrorBackColor;
    }

    /// <summary>
    /// Display Cancelled Message
    /// </summary>
    public void DisplayCancelOpMessage() {
      DisplayErrorMessage(_resourceManager.GetString(CancelOpMessageId));
    }

    /// <summary>
    /// String resource for the cancel message
    /// </summary>
    private string CancelOpMessageId {
      // The cancel message goes through DisplayErrorMessage, so it appears in error colours.
      get { return AddItemCancelOp; }
    }

    private string AddItemCancelOp {
      get { return "AddPhysician_CancelOp"; }
    }

    /// <summary>
    /// Returns whether the operation was successful or not
    /// </summary>
    public bool SuccessfulOperation {
      get {
        return _successfulOperation;
      }
    }

    /// <summary>
    /// Filter the Specialty list for UI as per requirement
    /// </summary>
    /// <param name="physicianSpecialtyList">list of Specialty that needs to be
    /// filtered.</param>
    /// <returns>remaining specialty list after filtering, if no result then
    /// return an empty list.</returns>
    private IList<GenericListItem> FilterAndOrderTheSpecialities(IList<GenericListItem> physicianSpecialtyList) {
      IList<GenericListItem> currentSpecialityList = new List<GenericListItem>();

      // The specialties to be shown, in display order.
      List<PhysicianSpecialty> physicianSpeciality = new List<PhysicianSpecialty>();
      // The order of this list is the order of the drop-down. Enum members not named here never
      // appear, whatever PopulateListFromEnum returns.
      physicianSpeciality.Add(PhysicianSpecialty.None);
      physicianSpeciality.Add(PhysicianSpecialty.Laryngologist);
      physicianSpeciality.Add(PhysicianSpecialty.Neurologist);
      physicianSpeciality.Add(PhysicianSpecialty.NurseNP);
      physicianSpeciality.Add(PhysicianSpecialty.NurseRN);
      physicianSpeciality.Add(PhysicianSpecialty.Pulmonologist);
      physicianSpeciality.Add(PhysicianSpecialty.SleepSpecialist);
      physicianSpeciality.Add(PhysicianSpecialty.DME);
      physicianSpeciality.Add(PhysicianSpecialty.Other);

      currentSpecialityList = GetFilteredSpecialtyList(physicianSpecialtyList, 
        physicianSpeciality);

      return currentSpecialityList;
    }

    /// <summary>
    /// Filter the specialty list as per listToBeFilteredAgainst.
    /// </summary>
    /// <param name="physicianSpecialtyList">The unfiltered specialty list</param>
    /// <param name="specialtyListToBeFilteredAgainst">The specialties to be included</param>
    /// <returns>Filtered list of specialties</returns>
    private IList<GenericListItem> GetFilteredSpecialtyList(IList<GenericListItem> physicianSpecialtyList, List<PhysicianSpecialty> specialtyListToBeFilteredAgainst) {
      IList<GenericListItem> finalSpecialtyList = new List<GenericListItem>();

      // filtering the Specialty list
      foreach (PhysicianSpecialty physicianSpeciality in specialtyListToBeFilteredAgainst) {
        // The outer loop sets the order and the inner loop finds the match. A specialty with no
        // matching item is skipped silently, and each one is added at most once.
        foreach (GenericListItem physicianSpecialityListItem in physicianSpecialtyList) {
          if (physicianSpecialityListItem.DataID == (int)physicianSpeciality) {
            finalSpecialtyList.Add(physicianSpecialityListItem);
            break;
          }
        }
      }
      return finalSpecialtyList;
    }
  }
}
