/*
 * Lets a company-preferences view show and save the stored company settings, and fills its choice
 * lists when the presenter is built. DisplayData reads the current settings through GetSettings,
 * pushes them into the view and shows the initial information banner. SaveSettings reads the
 * edited data back from the view and compares its country with the stored one. When the country
 * changed, it saves, reloads the device list, updates the current identity's office country and
 * raises a company-settings-changed event; otherwise it only saves. Each outcome, including a
 * caught exception, is reported through the view's banner text and colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Reflection;
using System.Threading;
using Obtedex.EncoreBasic.Infrastructure.Utilities;
using Obtedex.EncoreBasic.OrganizationViewInterface;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using EncoreLite.DataContainers;
using Encore.Utilities;
using Encore.Logger;
using EncoreLite.DAL;

namespace Obtedex.EncoreBasic.OrganizationPresenter
{
    public class CompanyPreferencesPresenter
    {

        #region fields

        /// <summary>
        /// The view is the only state this presenter keeps; every read and write of form data goes
        /// through it.
        /// </summary>
        private ICompanyPreferencesView _view;

        #endregion

        #region properties

        #endregion

        #region constructors

        public CompanyPreferencesPresenter(ICompanyPreferencesView view)
        {
            _view = view;
            // The lists are filled in the constructor, before DisplayData can be called on the
            // instance, so the view already holds its choices when the stored settings values are
            // pushed in.
            InitializeLists();
            Log.LogDebug("Constucted the CompanyPreferencesPresenter", MethodBase.GetCurrentMethod().DeclaringType);
        }

        #endregion

        #region methods

        /// <summary>
        /// Fills the view from a fresh settings read and sets the banner to the initial text with
        /// the informational color pair.
        /// </summary>
        public void DisplayData()
        {
            SettingsData sd = this.GetSettings();
            _view.SetSettingsData(sd);
            _view.InfoText = EncoreBasic.OrganizationPresenter.Properties.Resources.ResSpecific_InitialText;
            _view.InfoForeColor = EncoreBasicColor.InfoText;
            _view.InfoBackColor = EncoreBasicColor.Solstice;
            Log.LogDebug("Populated view controls from presenter", MethodBase.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// Returns true when the save path completes and false when anything inside throws; in both
        /// cases the banner already reports the outcome, so callers only need the flag.
        /// </summary>
        public bool SaveSettings()
        {
            try 
	        {	        
                SettingsData settingsData = _view.GetSettingsData();

                // The stored settings are read before saving so the old country can be compared
                // with the one edited in the view.
                Settings settings = Settings.Factory();

                // if the country got changed...remove the old device info and load the new device info...
                if (settings.Data.Address.Country != settingsData.Address.Country)
                {
                    // Load runs after Save, so the device reload reads whatever is stored once the
                    // new settings are written.
                    DeviceList deviceList = DeviceList.Factory();
                    settings.Save(settingsData);
                    // re-load the new devices from the database
                    deviceList.Load();
                    
                    // change the office country of the current identity
                    EncoreIdentity ei = Thread.CurrentPrincipal.Identity as EncoreIdentity;
                    // The address country is converted to the Country enum and set on the identity
                    // attached to the current thread's principal.
                    ei.OfficeCountry = Utility.EnumTypeTo<Country>(settingsData.Address.Country);

                    // get the current patient guid (we'll need this for the event)...
                    PatientList patientList = PatientList.Factory();
                    // init the event args...
                    CompanySettingsEventArgs eventArgs = new CompanySettingsEventArgs(patientList.CurrentPatientGuid);
                    // Only the country-change path raises this event; it carries the current
                    // patient guid and CountryChanged set to true.
                    eventArgs.CountryChanged = true;
                    // Publish the company settings modified message...
                    EventManager.RaiseCompanySettingsChanged(this, eventArgs);

                }
                else
                {
                    // With an unchanged country there is no device reload, no identity change and
                    // no event.
                    settings.Save(settingsData);
                }

                _view.InfoText = EncoreBasic.OrganizationPresenter.Properties.Resources.SaveCompanyPreferences_Success;
                _view.InfoForeColor = EncoreBasicColor.SuccessForeColor;
                _view.InfoBackColor = EncoreBasicColor.SuccessBackColor;
                
            }
	        catch(Exception e)
	        {
                // The log gets the generic error text plus the exception message, while the user
                // sees only the generic text.
                Log.LogError(EncoreBasic.OrganizationPresenter.Properties.Resources.SaveError_Unknown + ": " + e.Message, MethodBase.GetCurrentMethod().DeclaringType);

                _view.InfoText = EncoreBasic.OrganizationPresenter.Properties.Resources.SaveError_Unknown;
                _view.InfoForeColor = EncoreBasicColor.ErrorForeColor;
                _view.InfoBackColor = EncoreBasicColor.ErrorBackColor;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Each call builds a new Settings through its factory and returns its Data; DisplayData
        /// uses this.
        /// </summary>
        public SettingsData GetSettings()
        {
            Settings settings = Settings.Factory();
            return settings.Data;
        }

        /// <summary>
        /// Each of four enums becomes a GenericListItem list for its dropdown; Country goes through
        /// ViewUtilities, the other three through PresenterUtilities.
        /// </summary>
        private void InitializeLists()
        {
            IList<GenericListItem> countryList = ViewUtilities.PopulateListFromEnum(typeof(Country));
            IList<GenericListItem> leakDisplayedList = PresenterUtilities.PopulateListFromEnum(typeof(LeakDisplayed));
            IList<GenericListItem> postDownloadActionList = PresenterUtilities.PopulateListFromEnum(typeof(PostDownloadAction));
            IList<GenericListItem> unitOfPressureList = PresenterUtilities.PopulateListFromEnum(typeof(UnitOfPressure));
            _view.SetCountryList(countryList);
            _view.SetLeakDisplayedList(leakDisplayedList);
            _view.SetPostDownloadActionList(postDownloadActionList);
            _view.SetUnitOfPressureList(unitOfPressureList);
        }
        
        #endregion
    }
}
