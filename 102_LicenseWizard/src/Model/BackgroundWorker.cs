/*
 * Extends the framework BackgroundWorker so its work runs under the culture and UI culture of the
 * thread that created it, copied onto the pool thread in OnDoWork. Localized lookups and
 * GetPreferredLanguage therefore match the UI. Progress reporting and cancellation are on for
 * every instance.
 */
using System.Globalization;
using System.Threading;
using System.ComponentModel;

namespace LicenseWizard.Model
{
    class BackgroundWorker : System.ComponentModel.BackgroundWorker
    {
        private readonly CultureInfo _ownerThreadCurrentCulture;
        private readonly CultureInfo _ownerThreadCurrentUICulture;

        public BackgroundWorker()
        {
            this.WorkerReportsProgress = true;
            this.WorkerSupportsCancellation = true;
            _ownerThreadCurrentCulture = Thread.CurrentThread.CurrentCulture;
            _ownerThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            var t = Thread.CurrentThread;
            t.CurrentCulture = _ownerThreadCurrentCulture;
            t.CurrentUICulture = _ownerThreadCurrentUICulture;
            base.OnDoWork(e);
        }

    }
}
