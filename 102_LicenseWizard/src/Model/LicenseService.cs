/*
 * Runs three long service jobs on a culture-preserving BackgroundWorker and exposes their state as
 * bindable properties: the credential check, account creation and license retrieval. Each Begin
 * method goes through StartBackgroundWork, which clears the previous state and starts a fresh
 * worker with the CollectedData as argument. Tasks report progress with localized text as user
 * state, which WorkerProgressChanged copies into CurrentAction and ProgressPercentage.
 * WorkerTaskCompleted turns the outcome into ErrorMessage, or into LicenseText and IsComplete.
 * Cancel only sets a flag that tasks poll through CancelCheck between steps.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Threading;
using System.Windows;

namespace LicenseWizard.Model
  {
    public class LicenseService : INotifyPropertyChanged
    {
        /// <summary>
        /// Sent in place of ProductCode.Code when the request is a trial.
        /// </summary>
        private const string TRIALCODE = "00000000EXPRESS12TRIAL";

        /// <summary>
        /// Replaced on every Begin call and null until the first one; IsBusy and Cancel act on the
        /// worker started last.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        private string _currentAction;
        private int _progressPercentage;
        private string _licenseText;
        private bool _isComplete;
        private string _errorMessage;

        public LicenseService()
        {
            IsComplete = false;
        }

        public ResourceDictionary Resources { get; set; }

        public string CurrentAction
        {
            get { return _currentAction; }
            set
            {
                _currentAction = value;
                FirePropertyChanged("CurrentAction");
            }
        }

        public int ProgressPercentage
        {
            get { return _progressPercentage; }
            set
            {
                _progressPercentage = value;
                FirePropertyChanged("ProgressPercentage");
            }
        }

        public string LicenseText
        {
            get { return _licenseText; }
            set
            {
                _licenseText = value;
                FirePropertyChanged("LicenseText");
            }
        }

        public bool IsComplete
        {
            get { return _isComplete; }
            set
            {
                _isComplete = value;
                FirePropertyChanged("IsComplete");
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                FirePropertyChanged("ErrorMessage");
                // HasError is derived from ErrorMessage, so it is announced here too.
                FirePropertyChanged("HasError");
            }
        }

        public bool HasError
        {
            // Cancellation also fills ErrorMessage, so HasError is true after a cancel as well as
            // after a failure.
            get { return !string.IsNullOrEmpty(ErrorMessage); }
        }

        public bool IsBusy
        {
            get { return _backgroundWorker == null ? false : _backgroundWorker.IsBusy; }
        }

        public void BeginGetLicense(CollectedData data)
        {
            StartBackgroundWork(data, GetLicenseWorkerTask);
        }

        private void StartBackgroundWork(CollectedData data, DoWorkEventHandler work)
        {
            // Reset before starting so bindings do not show the text, progress or license from the
            // previous run.
            ErrorMessage = null;
            IsComplete = false;
            ProgressPercentage = 0;
            CurrentAction = null;
            LicenseText = null;

            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += work;
            _backgroundWorker.ProgressChanged += WorkerProgressChanged;
            _backgroundWorker.RunWorkerCompleted += WorkerTaskCompleted;
            // Returns at once; the task runs on a pool thread with data as
            // DoWorkEventArgs.Argument.
            _backgroundWorker.RunWorkerAsync(data);

            // Raised after the start so listeners reading IsBusy see the worker as busy;
            // WorkerTaskCompleted raises it again at the end.
            FirePropertyChanged("IsBusy");
        }


        public void BeginCheckCredentials(CollectedData data)
        {
            StartBackgroundWork(data, CheckCredentialsWorkerTask);
        }

        public void BeginCreateAccount(CollectedData data)
        {
            StartBackgroundWork(data, CreateAccountWorkerTask);
        }

        /// <summary>
        /// Requires an earlier Begin call, since the worker field is null before that. The request
        /// takes effect only at the task's next CancelCheck; a service call already running
        /// finishes first.
        /// </summary>
        public void Cancel()
        {
            _backgroundWorker.CancelAsync();
        }

        private void CreateAccountWorkerTask(object sender, DoWorkEventArgs arguments)
        {
            var worker = sender as BackgroundWorker;
            var data = (CollectedData)arguments.Argument;
            
            var accountServiceHelper = new AccountServiceHelper(Resources);

            // -1 passes straight into ProgressPercentage; this task reports nothing between the
            // start and 100.
            worker.ReportProgress(-1, Resources["action.create.account"]);

            if (CancelCheck(worker, arguments))
            {
                return;
            }

            // A LicenseServiceException thrown here ends the task and reaches WorkerTaskCompleted
            // as arguments.Error.
            accountServiceHelper.CreateAccount(new AccountInfo()
            {
                FirstName = data.FirstName,
                LastName = data.LastName,
                EMail = data.Username,
                Password = data.Password,
                Title = data.Title,
                Company = data.Company,
                Address = data.Address,
                City = data.City,
                State = data.State,
                ZipCode = data.ZipCode,
                Country = data.Country,
                Phone = data.Phone,
                IsStudent = data.IsStudent
            });

            if (CancelCheck(worker, arguments))
            {
                return;
            }
            
            worker.ReportProgress(100, "Done.");
        }

        /// <summary>
        /// Authenticates, submits the license request, polls for the license file, then logs and
        /// closes the request, with progress moving 0, 25, up to 85, 95, 100. On success the
        /// license text becomes DoWorkEventArgs.Result. On any exception the task still tries to
        /// log and close the request before rethrowing; an early return on cancellation skips both.
        /// </summary>
        private void GetLicenseWorkerTask(object sender, DoWorkEventArgs arguments)
        {
            var worker = sender as BackgroundWorker;
            var data = (CollectedData)arguments.Argument;

            var licenseHelper = new LicenseServiceHelper(Resources);
            var percentage = 0;

            if (CancelCheck(worker, arguments))
            {
                return;
            }

            worker.ReportProgress(percentage, Resources["action.authenticate"]);

            // Two requested products named A and B give "A, B"; products not requested are left
            // out.
            var products = string.Join(", ", data.InstalledProducts.Where(product=>product.IsLicenseRequested).Select(product=>product.FullName).ToArray());
            
            try
            {
                // Non-trial codes with StartsWithX set use the full parameter set: customer
                // number, SON, host id and home-use flag. Trials and all other codes use the
                // shorter call, with either TRIALCODE or the entered code.
                if( !data.IsTrialRequest && data.ProductCode.StartsWithX )
                    licenseHelper.InitializeParameters(data.Username, data.Password, data.ProductCode.CustomerNumber,
                                                       data.ProductCode.SON, data.HostId, data.IsHomeUse, true,
                                                       "0000000000000000000000", products);
                else
                    licenseHelper.InitializeParametersForSpecalEditions(data.Username, data.Password, 
                                                                        data.IsTrialRequest ? TRIALCODE : data.ProductCode.Code,
                                                                        data.HostId, products);
                licenseHelper.Authenticate();
                percentage += 25;

                if (CancelCheck(worker, arguments))
                {
                    return;
                }

                worker.ReportProgress(percentage, Resources["action.request.license"]);
                // The returned value is the number of seconds to wait before each download
                // attempt.
                var waitTimeSeconds = licenseHelper.RequestLicense();

                // Up to five download attempts, each preceded by waitTimeSeconds of 500 ms ticks,
                // with a cancellation check every tick. With waitTimeSeconds 3, an attempt is 6
                // ticks and raises percentage from 25 to 37; the +2 steps stop once it reaches 85.
                // A wait of 0 or less skips the ticks and polls back to back.
                var retryCount = 5;
                string licenseFile = null;
                while( licenseFile == null && retryCount > 0 ) {
                    for (var index = 0; index < waitTimeSeconds * 2; index++)
                    {
                        if (CancelCheck(worker, arguments))
                        {
                            return;
                        }

                        worker.ReportProgress(percentage, Resources["action.retrieve.license"]);

                        Thread.Sleep(500);
                        if (percentage < 85)
                        {
                            percentage += 2;
                        }
                    }

                    licenseFile = licenseHelper.GetLicenseFile();

                    if (CancelCheck(worker, arguments))
                    {
                        return;
                    }

                    worker.ReportProgress(percentage, Resources["action.retrieve.license"]);

                    // Retry download license.
                    retryCount--;
                }

                // Five null results in a row end in the localized no-response error.
                if (licenseFile == null)
                {
                    throw new LicenseServiceException((string)Resources["error.service.no.response"]);
                }

                // Snaps progress to 85 whether or not the polling reached it.
                percentage = 85;

                if (CancelCheck(worker, arguments))
                {
                    return;
                }

                worker.ReportProgress(percentage, Resources["action.report.request"]);

                licenseHelper.LogRequest();

                percentage = 95;

                if (CancelCheck(worker, arguments))
                {
                    return;
                }

                worker.ReportProgress(percentage, Resources["action.close.request"]);

                licenseHelper.CloseRequest();

                percentage = 100;

                if (CancelCheck(worker, arguments))
                {
                    return;
                }

                // Set only on full success; WorkerTaskCompleted copies it into LicenseText.
                arguments.Result = licenseFile;
                worker.ReportProgress(percentage, Resources["action.done"]);
            }
            catch (Exception)
            {
                // Best-effort cleanup: failures in LogRequest or CloseRequest are swallowed, so
                // 'throw;' rethrows the original exception with its stack trace.
                try
                {
                    licenseHelper.LogRequest();
                    licenseHelper.CloseRequest();
                }
                catch (Exception)
                {
                    // Don't mask the original exception.
                }
                throw;
            }
        }

        /// <summary>
        /// Asks the account service whether the username and password match. A false answer throws
        /// the localized authentication error, unless a cancellation arrived meanwhile, in which
        /// case the task ends as cancelled.
        /// </summary>
        private void CheckCredentialsWorkerTask(object sender, DoWorkEventArgs arguments)
        {
            var worker = sender as BackgroundWorker;
            var data = (CollectedData)arguments.Argument;

            var accountServiceHelper = new AccountServiceHelper(Resources);

            worker.ReportProgress(-1, Resources["action.authenticate"]);

            if (CancelCheck(worker, arguments))
            {
                return;
            }

            if (!accountServiceHelper.VerifyAccount(data.Username, data.Password))
            {
                if (CancelCheck(worker, arguments))
                {
                    return;
                }

                throw new LicenseServiceException(Resources["error.authentication"] as string);
            }

            if (CancelCheck(worker, arguments))
            {
                return;
            }
            
            worker.ReportProgress(100, Resources["action.done"]);
        }

        /// <summary>
        /// BackgroundWorker raises this on the starting thread when that thread has a
        /// synchronization context, so bound properties update from the UI thread. User state that
        /// is not a string sets CurrentAction to null.
        /// </summary>
        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs arguments)
        {
            CurrentAction = arguments.UserState as string;
            ProgressPercentage = arguments.ProgressPercentage;
        }

        /// <summary>
        /// Cancelled is checked before Error, and Result is read only in the success branch.
        /// Credential checks and account creation set no Result, so they leave LicenseText null but
        /// still set IsComplete.
        /// </summary>
        private void WorkerTaskCompleted(object sender, RunWorkerCompletedEventArgs arguments)
        {
            if (arguments.Cancelled)
            {
                var cancelText = Resources["action.cancelled"] as string;
                CurrentAction = cancelText;
                ErrorMessage = cancelText;
            }
            else if (arguments.Error != null)
            {
                CurrentAction = Resources["action.error"] as string;
                ErrorMessage = arguments.Error.Message;
            }
            else // Done
            {
                LicenseText = (string)arguments.Result;
                ErrorMessage = null;
                IsComplete = true;
            }

            FirePropertyChanged("IsBusy");
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Marks the task cancelled and reports 0 with the cancelled text; callers must return at
        /// once so no further step runs.
        /// </summary>
        private bool CancelCheck(BackgroundWorker worker, DoWorkEventArgs arguments)
        {
            if (worker.CancellationPending)
            {
                arguments.Cancel = true;
                worker.ReportProgress(0, Resources["action.cancelled"]);
                return true;
            }

            return false;
        }
    }
}
