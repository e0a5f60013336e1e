using System.Collections.Generic;
using Encore.DataContainers;
using EncoreLite.DataContainers;
using EncoreLite.DataContainers.ListManagement;
using Obtedex.EncoreBasic.Infrastructure.Utilities;
using Obtedex.EncoreBasic.InfrastructureViewInterface;

namespace Obtedex.EncoreBasic.OrganizationViewInterface
{
    /// <summary>
    /// The company preferences screen: four pick lists and the settings they edit.
    /// </summary>
    public interface ICompanyPreferencesView : IBaseView
    {
        void SetSettingsData(SettingsData settingsData);
        SettingsData GetSettingsData();
        void SetCountryList(IList<GenericListItem> list);
        void SetLeakDisplayedList(IList<GenericListItem> list);
        void SetPostDownloadActionList(IList<GenericListItem> list);
        void SetUnitOfPressureList(IList<GenericListItem> list);
    }

    /// <summary>
    /// The company settings shell, which holds the settings and lists sections.
    /// </summary>
    public interface ICompanySettingsView : IBaseView
    {
    }

    /// <summary>
    /// The lists screen: a choice of list type and the grid of the chosen list.
    /// </summary>
    public interface IListView : IBaseView
    {
        void SetListTypes(IList<GenericListItem> listTypes);
        IList<EncoreListItem> ListItems { get; set; }
        ListTypes ListType { get; }
        void ShowPhysicians(IList<PhysicianData> physicians);
    }

    /// <summary>
    /// The dialog that adds or edits one entry of an equipment list.
    /// </summary>
    public interface IDescriptionView : IBaseView
    {
        void SetTitle(string title);
        void SetItemName(string itemName);
        string Description { get; set; }
        string InitialDescription { get; }
        bool SaveEnabled { set; }
    }

    /// <summary>
    /// The dialog that adds or edits a physician.
    /// </summary>
    public interface IPhysicianAddEditView : IBaseView
    {
        void SetSpecialtyList(IList<GenericListItem> list);
        void SetCountriesList(IList<GenericListItem> list);
        void SetPhysicianInfo(PhysicianData physician);
        PhysicianData GetPhysicianInfo();
        void SetCountry(Country country);
    }
}
