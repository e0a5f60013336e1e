/*
 * Handles a company settings view by clearing its banner when the section changes and forwarding
 * patient-list and patient-detail requests as EventManager events, with the view as sender.
 */
using System;

using System.Windows.Forms;
using Obtedex.EncoreBasic.Infrastructure.Utilities;
using Obtedex.EncoreBasic.OrganizationViewInterface;

namespace Obtedex.EncoreBasic.OrganizationPresenter
{
    public class CompanySettingsPresenter
    {
        private ICompanySettingsView _iview;

        public CompanySettingsPresenter(ICompanySettingsView view)
        {
            _iview = view;
        }

        public void ShowCompanySettingsRequested()
        {
           
        }
        
       
        public void CompanySettingsSectionChanged(CompanySettingsSections newSection)
        {
            // Empty text with both colors transparent hides any message left over from the
            // previous section.
            _iview.InfoText = string.Empty;
            _iview.InfoBackColor = EncoreBasicColor.TransparentColor;
            _iview.InfoForeColor = EncoreBasicColor.TransparentColor;

            switch (newSection)
            {
                case CompanySettingsSections.Settings:
                    break;
                case CompanySettingsSections.Lists:
                    break;
                
            }
        }

        public void GetCompanySettings()
        {
            // The wait cursor is set on the first entry of Application.OpenForms; no method in
            // this class sets it back.
            Application.OpenForms[0].Cursor = Cursors.WaitCursor;
        }

        public void PatientListRequest()
        {
            EventManager.RaisePatientListRequested(_iview);
        }

        public void PatientDetailRequest(System.Guid patientGuid)
        {
            // The patient guid is wrapped in DisplayPatientEventArgs and raised with the view as
            // sender.
            DisplayPatientEventArgs e = new DisplayPatientEventArgs(patientGuid);
            EventManager.RaiseDisplayPatientRequested(_iview, e);
        }
        
    }
}
