/*
 * Support code for the presenter tests. StoreTest makes a new temporary folder the working
 * directory for each test, so store files are written there. Dispose restores the previous folder
 * and Thread.CurrentPrincipal, then deletes the test's folder. Helpers look up the presenter's
 * resource strings and check the view's info text and colours against them. FakeView implements
 * five view interfaces: setter calls are stored in public fields, and the getters return whatever
 * the test placed in SettingsToSave or PhysicianToSave.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Security.Principal;
using System.Threading;
using Encore.DataContainers;
using EncoreLite.DataContainers;
using EncoreLite.DataContainers.ListManagement;
using Obtedex.EncoreBasic.Infrastructure.Utilities;
using Obtedex.EncoreBasic.OrganizationPresenter;
using Obtedex.EncoreBasic.OrganizationViewInterface;
using Xunit;

// The tests change the working folder and Thread.CurrentPrincipal, so none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Gives each test an empty working folder, so the stubs' store starts empty, and restores the
    /// folder and the principal afterwards.
    /// </summary>
    public abstract class StoreTest : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the folder as it
        /// was before the test's folder replaces it.
        /// </summary>
        private readonly string _previousFolder = Environment.CurrentDirectory;
        private readonly IPrincipal _previousPrincipal = Thread.CurrentPrincipal;
        /// <summary>
        /// A single static manager reads the presenter assembly's resource strings for all tests.
        /// </summary>
        private static readonly ResourceManager Resources = new ResourceManager(
            "Obtedex.EncoreBasic.OrganizationPresenter.Properties.Resources", typeof(ListViewPresenter).Assembly);

        protected StoreTest()
        {
            // The GUID makes each test's folder new and empty.
            string folder = Path.Combine(Path.GetTempPath(), "presenter-tests-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
        }

        public void Dispose()
        {
            // The folder is read before the working directory is switched back. On Windows a
            // process's current folder cannot be deleted, so it is removed only after the switch.
            string folder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = _previousFolder;
            Thread.CurrentPrincipal = _previousPrincipal;
            // A recursive delete removes the store files and any blocking folders the test
            // created.
            Directory.Delete(folder, true);
        }

        protected static string Res(string key)
        {
            // GetString returns null for an unknown key. The assert keeps a misspelled key from
            // passing by comparing null with null.
            string text = Resources.GetString(key);
            Assert.False(string.IsNullOrEmpty(text), "missing resource " + key);
            return text;
        }

        /// <summary>
        /// A folder in place of a store file, so that writing it fails.
        /// </summary>
        protected static void BlockStore(string file)
        {
            Directory.CreateDirectory(file);
        }

        /// <summary>
        /// Checks all three parts of a message: the resource text and both colours.
        /// </summary>
        protected static void AssertInfo(FakeView view, string key, Color fore, Color back)
        {
            Assert.Equal(Res(key), view.InfoText);
            Assert.Equal(fore, view.InfoForeColor);
            Assert.Equal(back, view.InfoBackColor);
        }

        protected static void AssertError(FakeView view, string key)
        {
            // Errors must use the error colour pair.
            AssertInfo(view, key, EncoreBasicColor.ErrorForeColor, EncoreBasicColor.ErrorBackColor);
        }

        protected static void AssertSuccess(FakeView view, string key)
        {
            // Successes must use the success colour pair.
            AssertInfo(view, key, EncoreBasicColor.SuccessForeColor, EncoreBasicColor.SuccessBackColor);
        }
    }

    /// <summary>
    /// One view of every kind, as the program's screens are: it keeps what the presenters hand it.
    /// </summary>
    public class FakeView : ICompanyPreferencesView, ICompanySettingsView, IListView, IDescriptionView, IPhysicianAddEditView
    {
        public string InfoText { get; set; }
        public Color InfoForeColor { get; set; }
        public Color InfoBackColor { get; set; }

        public SettingsData Settings;
        public SettingsData SettingsToSave;
        /// <summary>
        /// Countries is written by both SetCountryList and SetCountriesList, so it holds whichever
        /// of the two was called last.
        /// </summary>
        public IList<GenericListItem> Countries, LeakDisplayed, PostDownloadActions, UnitsOfPressure, ListTypeChoices, Specialties;
        public void SetSettingsData(SettingsData settingsData) { Settings = settingsData; }
        /// <summary>
        /// Returns null unless the test has set SettingsToSave.
        /// </summary>
        public SettingsData GetSettingsData() { return SettingsToSave; }
        public void SetCountryList(IList<GenericListItem> list) { Countries = list; }
        public void SetLeakDisplayedList(IList<GenericListItem> list) { LeakDisplayed = list; }
        public void SetPostDownloadActionList(IList<GenericListItem> list) { PostDownloadActions = list; }
        public void SetUnitOfPressureList(IList<GenericListItem> list) { UnitsOfPressure = list; }

        /// <summary>
        /// Starts as an empty list, so tests can add rows before any presenter call.
        /// </summary>
        public IList<EncoreListItem> ListItems { get; set; } = new List<EncoreListItem>();
        public ListTypes ListType { get; set; }
        public IList<PhysicianData> Physicians;
        public void SetListTypes(IList<GenericListItem> listTypes) { ListTypeChoices = listTypes; }
        public void ShowPhysicians(IList<PhysicianData> physicians) { Physicians = physicians; }

        public string Title, ItemName;
        public bool SaveEnabled { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string InitialDescription { get; set; } = string.Empty;
        public void SetTitle(string title) { Title = title; }
        public void SetItemName(string itemName) { ItemName = itemName; }

        public PhysicianData Physician, PhysicianToSave;
        public Country Country;
        public void SetSpecialtyList(IList<GenericListItem> list) { Specialties = list; }
        public void SetCountriesList(IList<GenericListItem> list) { Countries = list; }
        public void SetPhysicianInfo(PhysicianData physician) { Physician = physician; }
        /// <summary>
        /// Returns null unless the test has set PhysicianToSave.
        /// </summary>
        public PhysicianData GetPhysicianInfo() { return PhysicianToSave; }
        public void SetCountry(Country country) { Country = country; }
    }
}
