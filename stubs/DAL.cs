// Replacement of the maker's EncoreLite.DAL library, which cannot be had here: each list and the
// settings are kept with BinaryFormatter in a file of the process's working folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Encore.DataContainers;
using EncoreLite.DataContainers;

namespace EncoreLite.DAL
{
    /// <summary>
    /// Reads and writes one stored object per file in the working folder.
    /// </summary>
    internal static class FileStore
    {
        public static T Read<T>(string file, Func<T> whenMissing)
        {
            if (!File.Exists(file))
            {
                return whenMissing();
            }
            using (FileStream stream = File.OpenRead(file))
            {
                return (T)new BinaryFormatter().Deserialize(stream);
            }
        }

        public static void Write(string file, object data)
        {
            using (FileStream stream = File.Create(file))
            {
                new BinaryFormatter().Serialize(stream, data);
            }
        }
    }

    /// <summary>
    /// The stored company preferences.
    /// </summary>
    public class Settings
    {
        private const string FILE = "Settings.bin";

        public static Settings Factory()
        {
            Settings settings = new Settings();
            settings.Data = FileStore.Read(FILE, () => new SettingsData { Address = new AddressData() });
            return settings;
        }

        public SettingsData Data { get; private set; }

        public void Save(SettingsData data)
        {
            FileStore.Write(FILE, data);
            Data = data;
        }
    }

    /// <summary>
    /// An equipment list read from its file; adds and updates write the file at once.
    /// </summary>
    public abstract class EquipmentList<T> : IEnumerable<T> where T : EquipmentData
    {
        private readonly string _file;

        protected EquipmentList(string file)
        {
            _file = file;
            Read();
        }

        protected List<T> Items { get; private set; }

        public void Sort()
        {
            Items = Items.OrderBy(item => item.SortOrder).ToList();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected void Read()
        {
            Items = FileStore.Read(_file, NewList);
        }

        protected virtual List<T> NewList()
        {
            return new List<T>();
        }

        protected void Add(T data)
        {
            Items.Add(data);
            FileStore.Write(_file, Items);
        }

        /// <summary>
        /// Replaces the entry of the same EquipmentGuid; an unknown id changes nothing.
        /// </summary>
        protected void Update(T data)
        {
            int index = Items.FindIndex(item => item.EquipmentGuid == data.EquipmentGuid);
            if (index >= 0)
            {
                Items[index] = data;
                FileStore.Write(_file, Items);
            }
        }
    }

    public class AccessoryList : EquipmentList<AccessoryData>
    {
        private AccessoryList() : base("Accessory.bin")
        {
        }

        public static AccessoryList Factory()
        {
            return new AccessoryList();
        }

        public void AddAccessory(AccessoryData data)
        {
            Add(data);
        }

        public void UpdateAccessory(AccessoryData data)
        {
            Update(data);
        }
    }

    public class HumidifierList : EquipmentList<HumidifierData>
    {
        private HumidifierList() : base("Humidifier.bin")
        {
        }

        public static HumidifierList Factory()
        {
            return new HumidifierList();
        }

        public void AddHumidifier(HumidifierData data)
        {
            Add(data);
        }

        public void UpdateHumidifier(HumidifierData data)
        {
            Update(data);
        }
    }

    public class MaskList : EquipmentList<MaskData>
    {
        private MaskList() : base("Mask.bin")
        {
        }

        public static MaskList Factory()
        {
            return new MaskList();
        }

        public void AddMask(MaskData data)
        {
            Add(data);
        }

        public void UpdateMask(MaskData data)
        {
            Update(data);
        }
    }

    /// <summary>
    /// The device catalogue; each device is marked as supported or not in the country of the stored
    /// settings. While nothing is stored it starts from the catalogue below.
    /// </summary>
    public class DeviceList : EquipmentList<DeviceData>
    {
        private DeviceList() : base("Device.bin")
        {
        }

        public static DeviceList Factory()
        {
            DeviceList list = new DeviceList();
            list.Load();
            return list;
        }

        /// <summary>
        /// Reads the devices again and marks those sold in the country now in the stored settings.
        /// </summary>
        public void Load()
        {
            Read();
            string country = Settings.Factory().Data.Address.Country;
            foreach (DeviceData device in Items)
            {
                device.SupportedInCountry = device.SoldIn.Any(soldIn => soldIn.ToString() == country);
            }
        }

        public DeviceData GetDevice(Guid equipmentGuid)
        {
            return Items.Find(device => device.EquipmentGuid == equipmentGuid);
        }

        public void UpdateDevice(DeviceData data)
        {
            Update(data);
        }

        protected override List<DeviceData> NewList()
        {
            return new List<DeviceData>
            {
                NewDevice("Fixed-pressure device", 0, Country.USA, Country.CAN, Country.GBR, Country.DEU, Country.FRA, Country.JPN),
                NewDevice("Auto-adjusting device", 1, Country.USA, Country.CAN, Country.GBR, Country.DEU),
                NewDevice("Bilevel device", 2, Country.USA, Country.CAN),
                NewDevice("Travel device", 3, Country.GBR, Country.DEU, Country.FRA, Country.JPN)
            };
        }

        /// <summary>
        /// The catalogue's ids are fixed (taken from the sort order), so they stay the same while
        /// nothing is stored.
        /// </summary>
        private static DeviceData NewDevice(string description, int sortOrder, params Country[] soldIn)
        {
            return new DeviceData
            {
                EquipmentGuid = new Guid(sortOrder + 1, 0, 0, new byte[8]),
                Description = description,
                Active = true,
                SortOrder = sortOrder,
                SoldIn = soldIn
            };
        }
    }

    /// <summary>
    /// The stored physicians keyed by PhysicianGuid; adds and updates are written by Save.
    /// </summary>
    public class PhysicianList : IEnumerable<PhysicianData>
    {
        private const string FILE = "Physician.bin";

        public static PhysicianList Factory()
        {
            PhysicianList list = new PhysicianList();
            list.Physicians = FileStore.Read<IDictionary<Guid, PhysicianData>>(FILE, () => new Dictionary<Guid, PhysicianData>());
            return list;
        }

        public IDictionary<Guid, PhysicianData> Physicians { get; private set; }

        public PhysicianData GetPhysician(Guid physicianGuid)
        {
            PhysicianData physician;
            Physicians.TryGetValue(physicianGuid, out physician);
            return physician;
        }

        /// <summary>
        /// Gives a physician with an empty PhysicianGuid a new one.
        /// </summary>
        public void AddPhysician(PhysicianData physician)
        {
            if (physician.PhysicianGuid == Guid.Empty)
            {
                physician.PhysicianGuid = Guid.NewGuid();
            }
            Physicians.Add(physician.PhysicianGuid, physician);
        }

        /// <summary>
        /// Replaces the entry of the same id; an unknown id changes nothing.
        /// </summary>
        public void UpdatePhysician(PhysicianData physician)
        {
            if (Physicians.ContainsKey(physician.PhysicianGuid))
            {
                Physicians[physician.PhysicianGuid] = physician;
            }
        }

        public void Save()
        {
            FileStore.Write(FILE, Physicians);
        }

        /// <summary>
        /// Removes the physician and writes the list.
        /// </summary>
        public void DeletePhysician(Guid physicianGuid)
        {
            Physicians.Remove(physicianGuid);
            Save();
        }

        public IEnumerator<PhysicianData> GetEnumerator()
        {
            return Physicians.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The patients of the program; only the patient now open is kept here.
    /// </summary>
    public class PatientList
    {
        private static readonly PatientList _instance = new PatientList();

        public static PatientList Factory()
        {
            return _instance;
        }

        public Guid CurrentPatientGuid { get; set; }
    }
}
