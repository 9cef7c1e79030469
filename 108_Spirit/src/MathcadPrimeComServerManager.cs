/*
 * Runs the application as an out-of-process COM server through one lazily created shared instance.
 * Initialize registers a class factory with ole32, chosen by mode, and hooks application exit to
 * revoke it. For the two embedding modes it first makes a random runtime key; the factory hands
 * out the key and later checks a client's licence key against it. Incoming calls reach the UI
 * through InvokeDelegate, which blocks until SetComServerReady has been called, except in one
 * scripting case, and then runs the delegate synchronously on the application dispatcher. The
 * class also toggles the message-box service and keeps a map of worksheets under external control.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Text;
using System.Security.Cryptography;
using Valbeza;
using Valbeza.Services;
using Valbeza.Wpf;
using System.Threading;
using Spirit.Properties;

namespace Spirit
{
    internal class MathcadPrimeComServerManager
    {
        private static readonly object _syncRoot = new object();
        private static MathcadPrimeComServerManager _instance = null;

        /// <summary>
        /// Set once GenerateRuntimeKey keeps a key. While it is false, ValidateEngNotebookLicKey
        /// refuses every key.
        /// </summary>
        private bool _isRuntimeKeyExist = false;
        /// <summary>
        /// Holds 36 decimal digit characters. Only the hex form below is handed out.
        /// </summary>
        private string RuntimeKey { get; set; }
        /// <summary>
        /// Holds each character of RuntimeKey as two uppercase hex digits of its character code, so
        /// '7' becomes "37" and the whole string has 72 characters.
        /// </summary>
        internal string RuntimeKeyHex { get; private set; }

        /// <summary>
        /// Holds the registration cookie from CoRegisterClassObject, which revocation needs. It is
        /// static like the two flags below, so these values are process-wide, not per instance.
        /// </summary>
        private static uint _cookie = 0;
        private static bool _isRegistered = false;
        /// <summary>
        /// InvokeDelegate reads this gate. Only SetComServerReady sets it, and nothing here clears
        /// it.
        /// </summary>
        private static bool _isComServerReady = false;

        private App _primeApp = null;
        private SpiritMainWindow _primeWindow = null;

        // Static method to check whether COM call succeeded.
        private static bool Succeeded(int hResult)
        {
            // Only S_OK counts as success. Any other value, including positive success codes,
            // makes callers treat the call as failed.
            return (hResult == 0);
        }

        private MathcadPrimeComServerManager()
        {
        }

        private void GenerateRuntimeKey()
        {
            // The key is built at most once; later calls return here.
            if (_isRuntimeKeyExist)
            {
                return;
            }

            const int triesMax = 5;

            // Each try draws 36 digits from the cryptographic generator. Because of the tryIndex <
            // triesMax test, the fifth try is never kept, so after four rejected tries no key
            // exists.
            for (int tryIndex = 0; tryIndex < triesMax;)
            {
                ++tryIndex;
                var sb = new StringBuilder();
                int sum = 0;
                for (int i = 0; i < 36; i++)
                {
                    var val = RandomNumberGenerator.GetInt32(0, 10);
                    sb.Append(val);
                    sum += val;
                }

                // The digit sum mod 100 becomes the multiplier in ValidateEngNotebookLicKey.
                // Rejecting 0 and 1 stops it from discarding all but the last digit (0) or
                // reducing the mix to a plain sum (1). Example: digits summing to 201 give 1 and
                // are redrawn; digits summing to 167 give 67 and are kept.
                if (((sum % 100) > 1) && (tryIndex < triesMax))
                {
                    RuntimeKey = sb.ToString();

                    sb.Clear();
                    foreach (char c in RuntimeKey)
                    {
                        sb.Append(((int)c).ToString("X2"));
                    }

                    RuntimeKeyHex = sb.ToString();
                    _isRuntimeKeyExist = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Recomputes the expected licence from RuntimeKey and compares it with the client's key.
        /// It returns false for null, empty or over-36-character input, and when no key has been
        /// generated.
        /// </summary>
        internal bool ValidateEngNotebookLicKey(string receivedLicKey)
        {
            if (string.IsNullOrEmpty(receivedLicKey) || receivedLicKey.Length > 36)
            {
                return false;
            }

            if (!_isRuntimeKeyExist || string.IsNullOrEmpty(RuntimeKeyHex))
            {
                return false;
            }

            int sum = 0
                ;
            foreach (char c in RuntimeKey)
            {
                // Subtracting 48 turns a digit character into its value, which reproduces the sum
                // tested in GenerateRuntimeKey.
                sum += c - 48;
            }
            // For any key GenerateRuntimeKey keeps, this lies between 2 and 99.
            int shift = sum % 100;

            long localKey = 1;
            foreach (char c in RuntimeKey)
            {
                // This is a polynomial hash modulo 10^12: starting from 1, each step multiplies by
                // shift and adds the character code XOR 0x5a. Example with shift 7 and first digit
                // '3' (0x33 ^ 0x5a = 105): 1*7 + 105 = 112.
                localKey = (localKey * shift + (c ^ 0x5a)) % 1000000000000;
            }

            // Any value below 10^12 needs at most 10 hex digits, so padding to 12 always gives at
            // least two leading zeros. The client must send exactly this 12-character form, in
            // either letter case.
            var hexLocalKey = localKey.ToString("X").PadLeft(12, '0');

            if (receivedLicKey.Equals(hexLocalKey, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lazy singleton. The private constructor leaves all setup to Initialize.
        /// </summary>
        public static MathcadPrimeComServerManager Instance
        {
            get
            {
                // Double-checked lock.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new MathcadPrimeComServerManager();
                        }
                    }
                }

                return _instance;
            }
        }

        public Application PrimeApp
        {
            get
            {
                // Caches Application.Current cast to App. If the cast gives null, it is retried on
                // the next access.
                return _primeApp ?? (_primeApp = Application.Current as App);
            }
        }

        public SpiritMainWindow PrimeWindow
        {
            get
            {
                // Dereferences PrimeApp, so it needs PrimeApp to be non-null. IsInitialized tests
                // PrimeApp first, so it reaches this only when that holds.
                return _primeWindow ?? (_primeWindow = PrimeApp.MainWindow as SpiritMainWindow);
            }
        }

        public bool IsInitialized()
        {
            return ((PrimeApp != null) && (PrimeWindow != null));
        }

        public void ClosePrimeWindow()
        {
            // Closing goes through InvokeDelegate, so it waits for server readiness and runs on
            // the dispatcher thread.
            Delegate0 closePrimeWindowDelegate = () =>
            {
                Instance.PrimeWindow.Close();
            };
            Instance.InvokeDelegate(closePrimeWindowDelegate, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Incremented on entry to InvokeDelegate and decremented once the dispatcher call returns.
        /// </summary>
        public ulong CallsCounter { get; private set; } = 0;

        public object InvokeDelegate(Delegate methodDelegate, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            ++CallsCounter;

            // Check and wait for COM server initialization
            if (!_isComServerReady)
            {
                // Counts 100 ms polls, not seconds. The escape check below first applies on the
                // twelfth poll, about 1.2 s in.
                int nSecondsTimeOut = 0;
                // Read once before the loop, so a change to the setting during the wait goes
                // unseen.
                bool isScriptingRunActive = Settings.Default.IsScriptingRunWorksheetOpen;
                // Without the scripting setting, this loop has no time limit and ends only when
                // SetComServerReady runs.
                while (!_isComServerReady)
                {
                    Thread.Sleep(100);

                    if (isScriptingRunActive && nSecondsTimeOut > 10)
                    {
                        // Break the loop when called on the dispatcher's thread
                        // and the worksheet has scriptable controls.
                        try
                        {
                            // Escapes only on the dispatcher thread, and only when the first open
                            // document's worksheet reports scriptable controls. A null anywhere in
                            // the chain keeps the wait going, and so does any exception, which is
                            // swallowed.
                            if (Application.Current.Dispatcher.Thread == Thread.CurrentThread &&
                                PrimeWindow?.OpenDocumentsList?[0]?.Worksheet?.HasScriptableControls == true)
                            {
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                    ++nSecondsTimeOut;
                }
            }

            // Dispatcher.Invoke runs the delegate synchronously at the given priority and returns
            // its result, or null for a delegate with no return value.
            var returnValue = Instance.PrimeApp.Dispatcher.Invoke(priority, methodDelegate);
            --CallsCounter;
            return returnValue;
        }

        public void Initialize(bool isComServer, bool isApplicationObsolete, bool isEmbeddingEngNote, bool isEmbeddingEngNotePlus)
        {
            // Does nothing outside COM-server mode, and nothing a second time once registration
            // has succeeded.
            if (!isComServer)
            {
                return;
            }

            if (_isRegistered)
            {
                return;
            }

            if (isEmbeddingEngNote || isEmbeddingEngNotePlus)
            {
                // The key exists before registration, so RequestLicKey has a value as soon as
                // clients can reach the factory.
                GenerateRuntimeKey();
            }

            RegisterMathcadPrimeComServer(isApplicationObsolete, isEmbeddingEngNote, isEmbeddingEngNotePlus);
            // If registration throws, this handler is never attached and _isRegistered stays
            // false.
            PrimeApp.Exit += OnApplicationExit;
        }

        private void OnApplicationExit(object sender, ExitEventArgs e)
        {
            // Detaches itself before revoking, so the handler runs only once per subscription.
            PrimeApp.Exit -= OnApplicationExit;
            UnRegisterMathcadPrimeComServer();
        }

        private static void RegisterMathcadPrimeComServer(bool isApplicationObsolete, bool isEmbeddingEngNote, bool isEmbeddingEngNotePlus)
        {
            if (_isRegistered)
            {
                return;
            }

            // Registers exactly one class object. EngNote wins when both embedding flags are set,
            // and the obsolete flag matters only in the plain mode.
            if (isEmbeddingEngNote)
            {
                const string MathcadPrimeEngNoteId = "B7ACC083-B2A1-4DEB-9856-78AFB28685DA";

                // With single-use registration, once one client has activated this class object,
                // COM does not offer it to further activations.
                int result = ComNativeExternalApi.CoRegisterClassObject(
                                           new Guid(MathcadPrimeEngNoteId),
                                           new MathcadPrimeEngNoteClassFactory(),
                                           ComInteropEnums.CLSCTX.CLSCTX_LOCAL_SERVER,
                                           ComInteropEnums.REGCLS.REGCLS_SINGLEUSE, out _cookie);

                // Throw an exception if registration failed
                if (!Succeeded(result))
                {
                    throw new ApplicationException("CoRegisterClassObject failed with error 0x" + result.ToString("X"));
                }
            }
            else if (isEmbeddingEngNotePlus)
            {
                const string MathcadPrimeEngNotePlusId = "CD723889-9B5D-4F8E-ADDA-7E25DFB86EBA";

                int result = ComNativeExternalApi.CoRegisterClassObject(
                                           new Guid(MathcadPrimeEngNotePlusId),
                                           new MathcadPrimeEngNotePlusClassFactory(),
                                           ComInteropEnums.CLSCTX.CLSCTX_LOCAL_SERVER,
                                           ComInteropEnums.REGCLS.REGCLS_SINGLEUSE, out _cookie);

                // Throw an exception if registration failed
                if (!Succeeded(result))
                {
                    throw new ApplicationException("CoRegisterClassObject failed with error 0x" + result.ToString("X"));
                }
            }
            else
            {
                const string MathcadPrimeId = "A00E8B95-D415-433F-A04E-D298A54A7BB7";
                const string OldMathcadPrimeId = "A3E4E622-5CFF-4973-96EB-1E3EAB5151C8";

                // Multiple-use registration lets any number of clients connect through this one
                // class object. The obsolete flag switches both the CLSID and the factory type
                // together.
                int result = ComNativeExternalApi.CoRegisterClassObject(
                                           new Guid(isApplicationObsolete ? OldMathcadPrimeId : MathcadPrimeId),

                                               isApplicationObsolete ?
                                                   new MathcadPrimeClassFactoryObsolete() :
                                                   new MathcadPrimeClassFactory()
                                           ,
                                           ComInteropEnums.CLSCTX.CLSCTX_LOCAL_SERVER,
                                           ComInteropEnums.REGCLS.REGCLS_MULTIPLEUSE, out _cookie);

                // Throw an exception if registration failed
                if (!Succeeded(result))
                {
                    throw new ApplicationException("CoRegisterClassObject failed with error 0x" + result.ToString("X"));
                }
            }

            // Reached only after a successful registration, because every failure throws before
            // this line.
            _isRegistered = true;
        }

        private static void UnRegisterMathcadPrimeComServer()
        {
            if (!_isRegistered)
            {
                return;
            }

            // A zero cookie means nothing was registered to revoke.
            if (_cookie != 0)
            {
                try
                {
                    int result = ComNativeExternalApi.CoRevokeClassObject(_cookie);
                    if (!Succeeded(result))
                    {
                        // Failures are only reported through a debug assertion, never thrown, so
                        // application exit carries on.
                        DebugTools.FailAssertion("Mathcad Prime COM Server unregistration failed with error 0x" + result.ToString("X"));
                    }
                }
                catch
                {
                    DebugTools.FailAssertion("Mathcad Prime COM Server unregistration failed with exception.");
                }
            }

            // Cleared even when revocation failed.
            _isRegistered = false;
        }

        /// <summary>
        /// Releases every InvokeDelegate call waiting in its polling loop. The flag is static, so
        /// this applies process-wide.
        /// </summary>
        public void SetComServerReady()
        {
            _isComServerReady = true;
        }

        public void EnableMessageBoxManager(bool isUiInteractiveModeDisabled)
        {
            // Acts only in non-interactive mode. Enabling means setting IsDisabled to false, and a
            // missing service leaves things unchanged.
            if (isUiInteractiveModeDisabled)
            {
                var messageBoxManager = AppServiceRegistry.GetService<IMessageBoxManager>();
                if (messageBoxManager != null)
                {
                    messageBoxManager.IsDisabled = false;
                }
            }
        }

        public IDialogManager GetDialogManager()
        {
            return AppServiceRegistry.GetService<IDialogManager>();
        }

        public IMessageBoxManager GetMessageBoxManager()
        {
            return AppServiceRegistry.GetService<IMessageBoxManager>();
        }

        public void DisableMessageBoxManager(bool isUiInteractiveModeDisabled)
        {
            // Mirrors EnableMessageBoxManager with the same guards, but sets IsDisabled to true.
            if (isUiInteractiveModeDisabled)
            {
                var messageBoxManager = AppServiceRegistry.GetService<IMessageBoxManager>();
                if (messageBoxManager != null)
                {
                    messageBoxManager.IsDisabled = true;
                }
            }
        }

        /// <summary>
        /// Maps a worksheet name to its full name, with one entry per name.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<string, string> _listOfControlledWorksheets =
            new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see the tracked entries and can
        /// change them.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, string> ListOfControlledWorksheets
        {
            get
            {
                return _listOfControlledWorksheets;
            }
        }

        public void AddWorksheet(string name, string fullName)
        {
            // Null or empty names are ignored.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            var temp = new System.Collections.Generic.KeyValuePair<string, string>(name, fullName);
            // The pair test skips only an identical entry. The same name with a different full
            // name overwrites the stored one: adding ("a","x") and then ("a","y") leaves "a"
            // mapped to "y".
            if (!_listOfControlledWorksheets.Contains(temp))
            {
                _listOfControlledWorksheets[temp.Key] = temp.Value;
            }
        }

        public void RemoveWorksheet(string name, string fullName)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            var temp = new System.Collections.Generic.KeyValuePair<string, string>(name, fullName);
            // Removes the entry only when both name and full name match the stored pair, so
            // removing ("a","x") after ("a","y") leaves the entry in place.
            if (_listOfControlledWorksheets.Contains(temp))
            {
                _listOfControlledWorksheets.Remove(temp);
            }
        }
    }
}
