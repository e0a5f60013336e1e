using System;

namespace Obtedex.EncoreBasic.Infrastructure.Utilities
{
    /// <summary>
    /// Events the program's shell subscribes to; raising one with no subscriber does nothing.
    /// </summary>
    public static class EventManager
    {
        public static event EventHandler<CompanySettingsEventArgs> CompanySettingsChanged;
        public static event EventHandler PatientListRequested;
        public static event EventHandler<DisplayPatientEventArgs> DisplayPatientRequested;

        public static void RaiseCompanySettingsChanged(object sender, CompanySettingsEventArgs e)
        {
            CompanySettingsChanged?.Invoke(sender, e);
        }

        public static void RaisePatientListRequested(object sender)
        {
            PatientListRequested?.Invoke(sender, EventArgs.Empty);
        }

        public static void RaiseDisplayPatientRequested(object sender, DisplayPatientEventArgs e)
        {
            DisplayPatientRequested?.Invoke(sender, e);
        }
    }

    /// <summary>
    /// Tells subscribers that the company settings changed, with the patient now open.
    /// </summary>
    public class CompanySettingsEventArgs : EventArgs
    {
        public CompanySettingsEventArgs(Guid patientGuid)
        {
            PatientGuid = patientGuid;
        }

        public Guid PatientGuid { get; private set; }
        public bool CountryChanged { get; set; }
    }

    /// <summary>
    /// Asks the program to show a patient.
    /// </summary>
    public class DisplayPatientEventArgs : EventArgs
    {
        public DisplayPatientEventArgs(Guid patientGuid)
        {
            PatientGuid = patientGuid;
        }

        public Guid PatientGuid { get; private set; }
    }
}
