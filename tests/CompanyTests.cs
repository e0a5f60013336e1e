/*
 * Checks the company preferences and company settings presenters against fake views and the file
 * store. Each preferences test first stores or blocks settings and sets what the view will hand
 * over in SettingsToSave. It then saves and reads the result back through fresh Settings and
 * DeviceList objects. A change of country is expected to reach three places: the signed-in
 * EncoreIdentity, the device catalogue's SupportedInCountry flags and a CompanySettingsChanged
 * event. Handlers on the static EventManager events are always removed in a finally block.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using EncoreLite.DAL;
using EncoreLite.DataContainers;
using EncoreLite.DataContainers.ListManagement;
using Obtedex.EncoreBasic.Infrastructure.Utilities;
using Obtedex.EncoreBasic.OrganizationPresenter;
using Xunit;

namespace Tests
{
    public class CompanyPreferencesTests : StoreTest
    {
        private readonly FakeView _view = new FakeView();

        /// <summary>
        /// HPa is not the enum's default CmH2O, so reading it back shows that the stored settings,
        /// not new ones, reached the view.
        /// </summary>
        private static SettingsData NewSettings(string country)
        {
            return new SettingsData { Address = new AddressData { Country = country }, UnitOfPressure = UnitOfPressure.HPa };
        }

        [Fact]
        public void DisplayData_ShowsPickListsAndStoredSettings()
        {
            Settings.Factory().Save(NewSettings("CAN"));
            CompanyPreferencesPresenter presenter = new CompanyPreferencesPresenter(_view);

            // Asserted before DisplayData, so the pick lists are expected to be filled as soon as
            // the presenter is built.
            Assert.Equal(Enum.GetNames(typeof(Country)), _view.Countries.Select(item => item.DataValue));
            Assert.Equal(new[] { "Total", "Excess" }, _view.LeakDisplayed.Select(item => item.DataValue));
            // The ids are the enum numbers: None is 0 and ShowPatient is 1.
            Assert.Equal(new[] { 0, 1 }, _view.PostDownloadActions.Select(item => item.DataID));
            Assert.Equal(new[] { "CmH2O", "HPa" }, _view.UnitsOfPressure.Select(item => item.DataValue));
            presenter.DisplayData();
            Assert.Equal("CAN", _view.Settings.Address.Country);
            Assert.Equal(UnitOfPressure.HPa, _view.Settings.UnitOfPressure);
            AssertInfo(_view, "ResSpecific_InitialText", EncoreBasicColor.InfoText, EncoreBasicColor.Solstice);
        }

        [Fact]
        public void SaveSettings_SameCountry_StoresSettings()
        {
            Settings.Factory().Save(NewSettings("CAN"));
            // Same country as the stored one, so only the leak choice changes and the
            // country-change path is not taken.
            _view.SettingsToSave = NewSettings("CAN");
            _view.SettingsToSave.LeakDisplayed = LeakDisplayed.Excess;

            Assert.True(new CompanyPreferencesPresenter(_view).SaveSettings());
            Assert.Equal(LeakDisplayed.Excess, Settings.Factory().Data.LeakDisplayed);
            AssertSuccess(_view, "SaveCompanyPreferences_Success");
        }

        [Fact]
        public void SaveSettings_StoreCannotBeWritten_ShowsSaveError()
        {
            // With Settings.bin blocked, the write in Settings.Save fails, and the presenter is
            // expected to report it and return false rather than throw.
            BlockStore("Settings.bin");
            _view.SettingsToSave = NewSettings(null);

            Assert.False(new CompanyPreferencesPresenter(_view).SaveSettings());
            AssertError(_view, "SaveError_Unknown");
        }

        [Fact]
        public void SaveSettings_NewCountry_ReloadsDevicesUpdatesIdentityAndRaisesChange()
        {
            Settings.Factory().Save(NewSettings("USA"));
            EncoreIdentity identity = new EncoreIdentity("office");
            // The presenter finds the identity on Thread.CurrentPrincipal; keeping a reference
            // lets the test check OfficeCountry afterwards.
            Thread.CurrentPrincipal = new GenericPrincipal(identity, null);
            Guid patient = Guid.NewGuid();
            // PatientList.Factory returns one shared instance, so this id is what the raised event
            // is expected to carry.
            PatientList.Factory().CurrentPatientGuid = patient;
            CompanySettingsEventArgs raised = null;
            EventHandler<CompanySettingsEventArgs> handler = (sender, e) => raised = e;
            _view.SettingsToSave = NewSettings("JPN");

            // EventManager's events are static, so the handler is removed in finally to keep it
            // from firing in other tests.
            EventManager.CompanySettingsChanged += handler;
            try
            {
                Assert.True(new CompanyPreferencesPresenter(_view).SaveSettings());
            }
            finally
            {
                EventManager.CompanySettingsChanged -= handler;
            }
            Assert.Equal("JPN", Settings.Factory().Data.Address.Country);
            Assert.Equal(Country.JPN, identity.OfficeCountry);
            Assert.Equal(patient, raised.PatientGuid);
            Assert.True(raised.CountryChanged);
            // In the catalogue, JPN is listed only for the fixed-pressure and travel devices (sort
            // order 0 and 3), so after the reload only those two are marked as supported, in that
            // order.
            Assert.Equal(new[] { "Fixed-pressure device", "Travel device" },
                DeviceList.Factory().Where(device => device.SupportedInCountry).Select(device => device.Description));
        }

        [Fact]
        public void SaveSettings_NewCountryWithoutEncoreIdentity_FailsAfterStoring()
        {
            // A GenericIdentity is no EncoreIdentity, so the new country cannot be put on the
            // identity; the settings are still expected to be stored already, yet the save reports
            // an error.
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("other"), null);
            _view.SettingsToSave = NewSettings("DEU");

            Assert.False(new CompanyPreferencesPresenter(_view).SaveSettings());
            Assert.Equal("DEU", Settings.Factory().Data.Address.Country);
            AssertError(_view, "SaveError_Unknown");
        }
    }

    public class CompanySettingsTests : StoreTest
    {
        [Fact]
        public void SectionChangeClearsInfo_AndPatientRequestsReachSubscribers()
        {
            // The old text and error colour make it visible that the section change clears the
            // info area.
            FakeView view = new FakeView { InfoText = "old", InfoBackColor = EncoreBasicColor.ErrorBackColor };
            CompanySettingsPresenter presenter = new CompanySettingsPresenter(view);
            object listSender = null;
            DisplayPatientEventArgs shown = null;
            EventHandler listHandler = (sender, e) => listSender = sender;
            EventHandler<DisplayPatientEventArgs> shownHandler = (sender, e) => shown = e;
            Guid patient = Guid.NewGuid();

            presenter.CompanySettingsSectionChanged(CompanySettingsSections.Lists);
            EventManager.PatientListRequested += listHandler;
            EventManager.DisplayPatientRequested += shownHandler;
            try
            {
                presenter.PatientListRequest();
                presenter.PatientDetailRequest(patient);
            }
            finally
            {
                EventManager.PatientListRequested -= listHandler;
                EventManager.DisplayPatientRequested -= shownHandler;
            }
            Assert.Equal(string.Empty, view.InfoText);
            Assert.Equal(EncoreBasicColor.TransparentColor, view.InfoForeColor);
            Assert.Equal(EncoreBasicColor.TransparentColor, view.InfoBackColor);
            // The presenter is expected to raise PatientListRequested with its view as sender.
            Assert.Same(view, listSender);
            Assert.Equal(patient, shown.PatientGuid);
        }

        [Fact]
        public void GetCompanySettings_PutsWaitCursorOnFirstOpenForm()
        {
            // Showing the form makes it the first open form, which the presenter is expected to
            // give the wait cursor; using disposes it afterwards.
            using (Form form = new Form())
            {
                form.Show();
                new CompanySettingsPresenter(new FakeView()).GetCompanySettings();
                Assert.Same(Cursors.WaitCursor, form.Cursor);
            }
        }
    }
}
