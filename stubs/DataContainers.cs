// Replacement of the maker's Encore / EncoreLite data containers, which cannot be had here.
using System;
using System.Security.Principal;

namespace Encore.DataContainers
{
    /// <summary>
    /// Countries by their three-letter ISO region names.
    /// </summary>
    public enum Country
    {
        USA,
        CAN,
        GBR,
        DEU,
        FRA,
        JPN
    }

    /// <summary>
    /// Physician specialties; None marks no choice.
    /// </summary>
    public enum PhysicianSpecialty
    {
        None = 0,
        DME,
        Laryngologist,
        Neurologist,
        NurseNP,
        NurseRN,
        Other,
        Pulmonologist,
        SleepSpecialist
    }

    /// <summary>
    /// A postal address; Country holds the name of a Country member.
    /// </summary>
    [Serializable]
    public class AddressData
    {
        public string Country { get; set; }
    }
}

namespace Encore.DataContainers.Security
{
    /// <summary>
    /// The signed-in user, put on Thread.CurrentPrincipal by the program's sign-in.
    /// </summary>
    public class EncoreIdentity : IIdentity
    {
        public EncoreIdentity(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string AuthenticationType
        {
            get { return "Encore"; }
        }

        public bool IsAuthenticated
        {
            get { return true; }
        }

        public Country OfficeCountry { get; set; }
    }
}

namespace EncoreLite.DataContainers
{
    using Encore.DataContainers;

    public enum LeakDisplayed
    {
        Total,
        Excess
    }

    public enum PostDownloadAction
    {
        None,
        ShowPatient
    }

    public enum UnitOfPressure
    {
        CmH2O,
        HPa
    }

    /// <summary>
    /// The company preferences: the office address and the choices of the three other pick lists.
    /// </summary>
    [Serializable]
    public class SettingsData
    {
        public AddressData Address { get; set; }
        public LeakDisplayed LeakDisplayed { get; set; }
        public PostDownloadAction PostDownloadAction { get; set; }
        public UnitOfPressure UnitOfPressure { get; set; }
    }

    [Serializable]
    public class PhysicianData
    {
        public Guid PhysicianGuid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public PhysicianSpecialty Specialty { get; set; }
        public AddressData Address { get; set; }
    }

    /// <summary>
    /// An entry of one of the equipment lists.
    /// </summary>
    [Serializable]
    public class EquipmentData
    {
        public Guid EquipmentGuid { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public int SortOrder { get; set; }
    }

    [Serializable]
    public class AccessoryData : EquipmentData
    {
    }

    [Serializable]
    public class HumidifierData : EquipmentData
    {
    }

    [Serializable]
    public class MaskData : EquipmentData
    {
    }

    /// <summary>
    /// A device of the catalogue; SupportedInCountry is set by DeviceList.Load from the countries it
    /// is sold in.
    /// </summary>
    [Serializable]
    public class DeviceData : EquipmentData
    {
        internal Country[] SoldIn { get; set; }

        public bool SupportedInCountry { get; internal set; }
    }
}

namespace EncoreLite.DataContainers.ListManagement
{
    public enum ListTypes
    {
        Accessory,
        Humidifier,
        Mask,
        Device,
        Physician
    }

    /// <summary>
    /// One row of a list grid.
    /// </summary>
    public class EncoreListItem
    {
        public EncoreListItem()
        {
        }

        public EncoreListItem(Guid dataId, string dataValue, bool active, int sortOrder)
        {
            DataID = dataId;
            DataValue = dataValue;
            Active = active;
            SortOrder = sortOrder;
        }

        public Guid DataID { get; set; }
        public string DataValue { get; set; }
        public bool Active { get; set; }
        public int SortOrder { get; set; }
    }
}
