using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace Valbeza.License
{
    /// <summary>
    /// The program's licence state. Every answer comes from the licence source handed to
    /// <see cref="CreateInstance"/>; without a licence granted by it the program runs unlicensed
    /// and <see cref="HasValidLicense"/> stays false.
    /// </summary>
    public class LicenseManager : ILicenseManager
    {
        private readonly ILicenseProvider _provider;
        private readonly ResourceDictionary _messages;
        private LicenseType _licenseType = LicenseType.NotLicensed;
        private DateTime? _expirationDate;
        private bool _checkedOut;
        private DateTime? _borrowedUntil;
        private DispatcherTimer _refreshTimer;

        private LicenseManager(ILicenseProvider provider, ResourceDictionary messages)
        {
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            _messages = messages;
        }

        public static LicenseManager Instance { get; private set; }

        public static void CreateInstance(ILicenseProvider provider, ResourceDictionary messages)
        {
            Instance = new LicenseManager(provider, messages);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler LicenseTypeChanged;

        public event Action LicenseStatusChanged;

        public event Action EngNotebookConnectionStatusChanged;

        public LicenseType LicenseType => _licenseType;

        /// <summary>
        /// True while a licence that has not expired is checked out.
        /// </summary>
        public bool HasValidLicense =>
            _checkedOut && _licenseType != LicenseType.NotLicensed && _licenseType != LicenseType.Expired
            && (_expirationDate == null || _expirationDate.Value >= DateTime.Today);

        /// <summary>
        /// Days until the licence expires; null for a licence without end or when there is none.
        /// </summary>
        public int? DaysLeft => _checkedOut && _expirationDate.HasValue
            ? Math.Max(0, (int)(_expirationDate.Value.Date - DateTime.Today).TotalDays)
            : null;

        /// <summary>
        /// The expiration date of the checked-out licence; null for none or one without end.
        /// </summary>
        public DateTime? ExpirationDate => _checkedOut ? _expirationDate : null;

        public DateTime? IssueDate => Info?.IssueDate;

        public string ProductCode => Info?.ProductCode;

        public string SalesOrderNumber => Info?.SalesOrderNumber;

        public string CustomerNumber => Info?.CustomerNumber;

        public string ServiceContractNumber => Info?.ServiceContractNumber;

        private LicenseInfo Info => _checkedOut ? _provider.GetLicenseInfo() : null;

        /// <summary>
        /// The host id of this machine, as the licence source computes it.
        /// </summary>
        public string HostId => _provider.GetHostId();

        /// <summary>
        /// Where the licence is asked for (the licence settings).
        /// </summary>
        public LicenseSourceInfo LicenseSourceInfo => new LicenseSourceInfo(LicenseSource.UriType, LicenseSource.Path);

        public LicenseBorrowStatus LicenseBorrowStatus =>
            _borrowedUntil != null ? LicenseBorrowStatus.BorrowedFromLicenseServer
            : _checkedOut && LicenseSource.UriType == LicenseUriType.Server ? LicenseBorrowStatus.CanBeBorrowed
            : LicenseBorrowStatus.CannotBeBorrowed;

        /// <summary>
        /// When a borrowed licence goes back to its server; null when none is borrowed.
        /// </summary>
        public DateTime? BorrowedUntil => _borrowedUntil;

        /// <summary>
        /// Borrows the licence from its server until <paramref name="returnDate"/>, when it can be
        /// borrowed and the server lends it.
        /// </summary>
        public void BorrowLicense(DateTime returnDate)
        {
            if (LicenseBorrowStatus == LicenseBorrowStatus.CanBeBorrowed && _provider.BorrowLicense(returnDate))
            {
                _borrowedUntil = returnDate;
                LicenseStatusChanged?.Invoke();
            }
        }

        /// <summary>
        /// Gives a borrowed licence back to its server.
        /// </summary>
        public void ReturnLicense()
        {
            if (_borrowedUntil != null)
            {
                _provider.ReturnBorrowedLicense();
                _borrowedUntil = null;
                LicenseStatusChanged?.Invoke();
            }
        }

        /// <summary>
        /// Seconds between two checks of the licence with its source; 0 for none.
        /// </summary>
        public int LicenseRefreshInterval
        {
            get => _refreshTimer == null ? 0 : (int)_refreshTimer.Interval.TotalSeconds;
            set
            {
                _refreshTimer?.Stop();
                _refreshTimer = null;
                if (value > 0)
                {
                    _refreshTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(value) };
                    _refreshTimer.Tick += (sender, args) => RefreshLicense();
                    _refreshTimer.Start();
                }
            }
        }

        /// <summary>
        /// Forgets where the licence comes from; the program then runs unlicensed.
        /// </summary>
        public void ResetLicenseSettings()
        {
            SetLicenseSource(LicenseType.NotLicensed, LicenseUriType.Undefined, null);
        }

        /// <summary>
        /// Takes the licence from a licence file and checks it out.
        /// </summary>
        public void SetLicenseFile(string filename)
        {
            SetLicenseSource(LicenseType.PC, LicenseUriType.License_File, filename);
        }

        /// <summary>
        /// Takes the licence from a licence server and checks it out.
        /// </summary>
        public void SetEnterpriseLicenseServer(string host, uint port)
        {
            SetLicenseSource(LicenseType.PC, LicenseUriType.Server, port + "@" + host);
        }

        /// <summary>
        /// Runs without a licence.
        /// </summary>
        public void SetNoLicense()
        {
            SetLicenseSource(LicenseType.NotLicensed, LicenseUriType.Undefined, null);
        }

        private void SetLicenseSource(LicenseType licenseType, LicenseUriType uriType, string path)
        {
            ReturnLicense();
            ReleaseLicense(false);
            LicenseSource.Save(licenseType, uriType, path);
            if (licenseType != LicenseType.NotLicensed)
            {
                RefreshLicense();
            }
        }

        public bool IsEngNb => false;

        public bool IsEngNbPlus => false;

        /// <summary>
        /// At the program's start, when no licence is granted, starts the licence wizard (beside
        /// the program) so that the user can get one.
        /// </summary>
        public void LaunchLicenseWizardAtStartupIfNeeded()
        {
            if (HasValidLicense)
            {
                return;
            }
            var wizard = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LicenseWizard.exe");
            if (File.Exists(wizard))
            {
                System.Diagnostics.Process.Start(wizard);
            }
        }

        /// <summary>
        /// Asks the licence source for a licence and takes on what it answers.
        /// </summary>
        public void InitLicense()
        {
            RefreshLicense();
        }

        /// <summary>
        /// Asks the licence source again; returns whether a licence is granted.
        /// </summary>
        public bool RefreshLicense()
        {
            var granted = _provider.CheckOutLicense(out var licenseType, out var expirationDate);
            SetState(granted, granted ? licenseType : LicenseType.NotLicensed, granted ? expirationDate : null);
            return granted;
        }

        /// <summary>
        /// Returns a checked-out licence to the source; with <paramref name="appExiting"/> no
        /// change is announced.
        /// </summary>
        public void ReleaseLicense(bool appExiting)
        {
            if (_checkedOut)
            {
                _provider.ReturnLicense();
            }
            if (appExiting)
            {
                _checkedOut = false;
                return;
            }
            SetState(false, LicenseType.NotLicensed, null);
        }

        public byte[] GetEncryptionKey(EncryptorVersion version)
        {
            return HasValidLicense ? _provider.GetEncryptionKey(version) : null;
        }

        public byte[] GetEncryptionInitVector(EncryptorVersion version)
        {
            return HasValidLicense ? _provider.GetEncryptionInitVector(version) : null;
        }

        /// <summary>
        /// The hash code of each licence entry of a licence file (each line that is neither blank
        /// nor a # comment): the upper-case hex MD5 of the trimmed line.
        /// </summary>
        public static IList<string> GetLicenseHashCodesFromFile(string licensePath)
        {
            using (var md5 = MD5.Create())
            {
                return File.ReadAllLines(licensePath)
                    .Select(line => line.Trim())
                    .Where(line => line.Length > 0 && !line.StartsWith("#"))
                    .Select(line => string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(line)).Select(b => b.ToString("X2"))))
                    .ToList();
            }
        }

        private void SetState(bool checkedOut, LicenseType licenseType, DateTime? expirationDate)
        {
            var typeChanged = licenseType != _licenseType;
            var statusChanged = typeChanged || checkedOut != _checkedOut || expirationDate != _expirationDate;
            _checkedOut = checkedOut;
            _licenseType = licenseType;
            _expirationDate = expirationDate;
            if (typeChanged)
            {
                OnPropertyChanged(nameof(LicenseType));
                LicenseTypeChanged?.Invoke(this, EventArgs.Empty);
            }
            if (statusChanged)
            {
                OnPropertyChanged(nameof(HasValidLicense));
                OnPropertyChanged(nameof(DaysLeft));
                LicenseStatusChanged?.Invoke();
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
