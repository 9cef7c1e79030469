/*
 * Drives one license transaction against a remote license service through LicenseServiceClient,
 * keeping each step's inputs and the latest response in instance fields. A caller first fills the
 * request fields with InitializeParameters or InitializeParametersForSpecalEditions and then calls
 * Authenticate. The authentication id it stores feeds RequestLicense, and the request id stored
 * there in turn feeds GetLicenseFile, CloseRequest and LogRequest. In every call, whether _son is
 * null or empty picks one of two request shapes: a product-code request or a SON request. Each
 * response overwrites the shared status and message fields. A status of "E" becomes a
 * LicenseServiceException with the service's text, and a missing response body becomes one with a
 * localized message.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.ServiceModel;
using System.Windows;
using System.Windows.Markup;

namespace LicenseWizard.Model
{
    public class LicenseServiceHelper
    {
        #region properties

        /// <summary>
        /// Created once by the constructor; every service call in this class goes through this one
        /// client.
        /// </summary>
        private Valbeza.License.LicenseServiceClient _licenseServiceclient;

        /// <summary>
        /// Request inputs set by the Initialize methods and read again by every later call, so
        /// initializing again between calls changes what the later steps send.
        /// </summary>
        private string _username;
        private SecureString _password;
        private string _customerNumber;
        private string _son;
        private string _productCode;
        private string _hostId;
        private bool _homeUse;
        private bool _singleUserUpgrade;
        private string _priorProductCode;
        // additional piece of data that is being logged for tracking purposes
        // These are comma-delimited list of products that are installed
        private string _products;
        /// <summary>
        /// Two-letter UI language captured at initialization, e.g. a UI culture of fr-CA gives
        /// "fr"; later culture changes do not reach requests until Initialize runs again.
        /// </summary>
        private string _locale;
        /// <summary>
        /// Authenication Id
        /// </summary>
        private string _autheticationId;
        /// <summary>
        /// Request Id for the License Request
        /// </summary>
        private string _requestId;
        /// <summary>
        /// Status of the response
        /// </summary>
        private string _status;
        /// <summary>
        /// Various response messages
        /// </summary>
        private string _messageCode;
        /// <summary>
        /// Like _status and _messageCode, these are overwritten by every response that arrives, so
        /// they only ever describe the most recent call.
        /// </summary>
        private string _messageText;
        private string _messageUrl;
        private string _messageParameters;
        /// <summary>
        /// Poll Interval
        /// Poll the server at this amount of time if no license is returned
        /// </summary>
        private int _pollIntervalSeconds;
        /// <summary>
        /// License File content
        /// </summary>
        private string _licenseFileText;

        #endregion

        #region fixed request properties

        /// <summary>
        /// Fixed values sent with every request. REQUESTSRC and REQUESTSRC_PRODUCTCODE are chosen
        /// per call by whether _son is null or empty.
        /// </summary>
        private static readonly String REQUESTORID = "YOUR_REQUESTOR_ID";
        private static readonly String VERSION = "2";
        private static readonly String REQUESTSRC = "MATHCAD";
        private static readonly String REQUESTSRC_PRODUCTCODE = "TRIAL-MATHCAD";

        #endregion

        /// <summary>
        /// Initialize the LicenseServiceHelper using the language specific ResourceDictionary
        /// to retrieve the translated text for any error messages.
        /// </summary>
        public LicenseServiceHelper(ResourceDictionary resources)
            : this(null, resources)
        {
        }

        /// <summary>
        /// Initialize the LicenseServiceHelper using an alternative service endpoint url string
        /// and the language specific ResourceDictionary to retrieve the translated text 
        /// for any error messages.
        /// </summary>
        public LicenseServiceHelper(String url, ResourceDictionary resources)
        {
            // Only ThrowServiceNotAvailable reads Resources, to look up its message text.
            Resources = resources;
            // A non-null url builds a BasicHttpBinding to that address instead of using the
            // endpoint configured under LicenseServicePort; the return skips that default.
            if (url != null)
            {
                var binding = new BasicHttpBinding();
                var address = new EndpointAddress(url);
                _licenseServiceclient = new Valbeza.License.LicenseServiceClient(binding, address);
                return;
            }
            _licenseServiceclient = new Valbeza.License.LicenseServiceClient(Valbeza.License.LicenseServiceClient.EndpointConfiguration.LicenseServicePort);
        }

        /// <summary>
        /// String resource dictionary for the selected language
        /// </summary>
        private ResourceDictionary Resources { get; set; }

        /// <summary>
        /// Setup the required parameters for license authentication
        /// </summary>
        public void InitializeParameters(String username, SecureString password, String customerNumber, String son, String hostId, bool homeUse, bool singleUserUpgrade, String priorProductCode, String products)
        {
            _username = username;
            _password = password;
            _customerNumber = customerNumber;
            _son = son;
            _hostId = hostId;
            _homeUse = homeUse;
            _singleUserUpgrade = singleUserUpgrade;
            _priorProductCode = priorProductCode;
            _products = products;
            // Lowercased two-letter language name of the current UI culture, e.g. "de" for de-DE.
            _locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
            _productCode = null; // only used for special editions license request
        }

        /// <summary>
        /// Setup the required parameters for special editions license authentication
        /// </summary>
        public void InitializeParametersForSpecalEditions(String username, SecureString password, String productCode,
            String hostId, String products)
        {
            _username = username;
            _password = password;
            _productCode = productCode;
            _hostId = hostId;
            _products = products;
            _locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
            // Clearing _son is what routes Authenticate, RequestLicense and the later calls into
            // their product-code branches.
            _customerNumber = null;
            _son = null;
            _hostId = hostId;
            _homeUse = false;
            _singleUserUpgrade = false;
            _priorProductCode = null;
        }

        /// <summary>
        /// Authenicate the users login credentials
        /// </summary>
        public void Authenticate()
        {
            Valbeza.License.Authentication auth = new Valbeza.License.Authentication();
            Valbeza.License.authenticationRequestMsgV2 authParams = new Valbeza.License.authenticationRequestMsgV2();
            // An empty SON selects the product-code request, with license type "L", no customer
            // number and upgradeneeded "N". Otherwise the SON request sends the customer number,
            // "H" or "L" from _homeUse, and upgradeneeded "Y".
            if (String.IsNullOrEmpty(_son))
            {
                authParams.requestorid = REQUESTORID;
                authParams.requestsrc = REQUESTSRC_PRODUCTCODE;
                authParams.version = VERSION;
                authParams.username = _username;
                // Throws ArgumentNullException when no password was set. The plain-text copy then
                // lives on as an ordinary managed string inside the request.
                authParams.password = LicenseServiceHelper.ConvertToUnsecureString(_password);
                authParams.custnum = null;
                authParams.currententitlementtype = "PRODUCTCODE";
                authParams.currententitlementvalue = _productCode;
                authParams.licensetype = "L"; 

                authParams.locale = _locale;
                authParams.upgradeneeded = "N";
            }
            else
            {
                authParams.requestorid = REQUESTORID;
                authParams.requestsrc = REQUESTSRC;
                authParams.version = VERSION;
                authParams.username = _username;
                authParams.password = LicenseServiceHelper.ConvertToUnsecureString(_password);
                authParams.custnum = _customerNumber;
                authParams.currententitlementtype = "SON";
                authParams.currententitlementvalue = _son;
                authParams.licensetype = _homeUse ? "H" : "L";
                authParams.locale = _locale;
                authParams.upgradeneeded = "Y";
            }
            
            auth.AuthenticationRequestMsg = authParams;

            // Result blocks the calling thread until the service replies. A transport failure
            // surfaces as the task's AggregateException, not as a LicenseServiceException.
            Valbeza.License.AuthenticationResponse resp = _licenseServiceclient.AuthenticationAsync(auth.AuthenticationRequestMsg).Result;
            // A null response body goes to ThrowServiceNotAvailable, so the status check below
            // only ever sees fields taken from a real response.
            if (resp.AuthenticationResponseMsg != null)
            {
                _status = resp.AuthenticationResponseMsg.status;
                _messageCode = resp.AuthenticationResponseMsg.msgcode;
                _messageText = resp.AuthenticationResponseMsg.msgtext;
                _messageUrl = resp.AuthenticationResponseMsg.url;
                // The authid sent by every later call. It stays null until an authentication
                // response arrives, which is what LogRequest checks; it is stored even when the
                // status is "E".
                _autheticationId = resp.AuthenticationResponseMsg.authid;
                _messageParameters = resp.AuthenticationResponseMsg.parameters;
            }
            else ThrowServiceNotAvailable();

            // Only status "E" throws; any other status returns normally with its message fields
            // left in place.
            if (_status == "E") throw new LicenseServiceException(_messageText);
        }

        /// <summary>
        /// Submit a license request using an authenication Id
        /// </summary>
        public int RequestLicense()
        {
            Valbeza.License.LicenseRequest licenseRequest = new Valbeza.License.LicenseRequest();
            Valbeza.License.licenseRequestMsgV2 requestParams = new Valbeza.License.licenseRequestMsgV2();
            // Same split as Authenticate. The product-code branch fixes upgradeflag "N" and sends
            // no prior product code. The SON branch sends "Y" and the prior product code only when
            // _singleUserUpgrade is set, e.g. false gives "N" and null.
            if (String.IsNullOrEmpty(_son))
            {
                requestParams.requestorid = REQUESTORID;
                requestParams.requestsrc = REQUESTSRC_PRODUCTCODE;
                requestParams.version = VERSION;
                requestParams.authid = _autheticationId;
                requestParams.hardwaretype = "PTC HOST ID";
                requestParams.hardwareid = _hostId;
                requestParams.username = _username;
                requestParams.currententitlementtype = "PRODUCTCODE";
                requestParams.currententitlementvalue = _productCode;
                requestParams.licensetype = "L";
                requestParams.productfamily = "MCP";
                requestParams.upgradeflag = "N";
                requestParams.priorproductcode = null;
                requestParams.locale = _locale;
            }
            else
            {
                requestParams.requestorid = REQUESTORID;
                requestParams.requestsrc = REQUESTSRC;
                requestParams.version = VERSION;
                requestParams.authid = _autheticationId;
                requestParams.hardwaretype = "PTC HOST ID";
                requestParams.hardwareid = _hostId;
                requestParams.username = _username;
                requestParams.currententitlementtype = "SON";
                requestParams.currententitlementvalue = _son;
                requestParams.licensetype = _homeUse ? "H" : "L";
                requestParams.productfamily = "MCP";
                requestParams.upgradeflag = _singleUserUpgrade ? "Y" : "N";
                requestParams.priorproductcode = _singleUserUpgrade ? _priorProductCode : null;
                requestParams.locale = _locale;
            }
            
            licenseRequest.LicenseRequestMsg = requestParams;

            // Blocks until the reply arrives, as in Authenticate.
            Valbeza.License.LicenseRequestResponse resp = _licenseServiceclient.LicenseRequestAsync(licenseRequest.LicenseRequestMsg).Result;
            if (resp.LicenseRequestResponseMsg != null)
            {
                _status = resp.LicenseRequestResponseMsg.status;
                _messageCode = resp.LicenseRequestResponseMsg.msgcode;
                _messageText = resp.LicenseRequestResponseMsg.msgtext;
                _messageUrl = resp.LicenseRequestResponseMsg.url;
                _messageParameters = resp.LicenseRequestResponseMsg.parameters;
                _requestId = resp.LicenseRequestResponseMsg.requestid;
                try
                {
                    // A missing or non-numeric pollinterval, e.g. null or "abc", throws inside
                    // Parse and leaves 0; "30" gives 30.
                    _pollIntervalSeconds = Int32.Parse(resp.LicenseRequestResponseMsg.pollinterval);
                }
                catch (Exception)
                {
                    _pollIntervalSeconds = 0;
                }
            }
            else ThrowServiceNotAvailable();

            if (_status == "E") throw new LicenseServiceException(_messageText);

            // The poll interval in seconds from the response, or 0 when it could not be parsed.
            return _pollIntervalSeconds;
        }

        /// <summary>
        /// Retrieve the license file using the authentication and request Ids
        /// </summary>
        public String GetLicenseFile()
        {
            Valbeza.License.LicenseFileRequest licenseFileRequest = new Valbeza.License.LicenseFileRequest();
            Valbeza.License.licenseFileRequestMsgV2 requestParams = new Valbeza.License.licenseFileRequestMsgV2();
            requestParams.requestorid = REQUESTORID;
            
            // Chosen the same way as in the earlier calls, so the whole transaction reports the
            // same request source.
            requestParams.requestsrc = String.IsNullOrEmpty(_son) ? REQUESTSRC_PRODUCTCODE : REQUESTSRC;

            requestParams.version = VERSION;
            requestParams.authid = _autheticationId;
            // _requestId comes from RequestLicense; it is still null if that call never got a
            // response.
            requestParams.requestid = _requestId;
            requestParams.locale = _locale;

            licenseFileRequest.LicenseFileRequestMsg = requestParams;

            Valbeza.License.LicenseFileRequestResponse resp = _licenseServiceclient.LicenseFileRequestAsync(licenseFileRequest.LicenseFileRequestMsg).Result;
            if (resp.LicenseFileRequestResponseMsg != null)
            {
                _status = resp.LicenseFileRequestResponseMsg.status;
                _messageCode = resp.LicenseFileRequestResponseMsg.msgcode;
                _messageText = resp.LicenseFileRequestResponseMsg.msgtext;
                _messageUrl = resp.LicenseFileRequestResponseMsg.url;
                _messageParameters = resp.LicenseFileRequestResponseMsg.parameters;
                _licenseFileText = resp.LicenseFileRequestResponseMsg.licensefile;
            }
            else ThrowServiceNotAvailable();

            if (_status == "E") throw new LicenseServiceException(_messageText);
            // Only "S" yields the license text. Any other status that is not "E" returns null,
            // which a caller can treat as not ready and poll again after the interval
            // RequestLicense returned.
            if (_status == "S") return _licenseFileText;
            return null;
        }

        /// <summary>
        /// Close the command transaction
        /// </summary>
        public void CloseRequest()
        {
            Valbeza.License.TransactionComplete closeRequest = new Valbeza.License.TransactionComplete();
            Valbeza.License.transactionCompleteRequestMsgV2 requestParams = new Valbeza.License.transactionCompleteRequestMsgV2();
            requestParams.requestorid = REQUESTORID;
            requestParams.requestsrc = String.IsNullOrEmpty(_son) ? REQUESTSRC_PRODUCTCODE : REQUESTSRC;

            requestParams.version = VERSION;
            requestParams.authid = _autheticationId;
            requestParams.requestid = _requestId;

            closeRequest.TransactionCompleteRequestMsg = requestParams;

            // The returned task is not awaited, so this method returns before the service answers
            // and does not observe the call's outcome.
            _licenseServiceclient.TransactionCompleteAsync(closeRequest.TransactionCompleteRequestMsg);
        }

        /// <summary>
        /// Log Request and products installed
        /// Only Log Requests that have previously authenticated successfully.
        /// </summary>
        public void LogRequest()
        {
            // only log calls that have been authenticated
            if (_autheticationId != null)
            {
                // Sends the installed-products list as attribute1 along with the ids from earlier
                // calls; as in CloseRequest, the task is not awaited.
                Valbeza.License.CustomerLicensingReport rptLogRequest = new Valbeza.License.CustomerLicensingReport();
                Valbeza.License.customerLicensingReportRequestMsgV2 requestParams = new Valbeza.License.customerLicensingReportRequestMsgV2();
                requestParams.requestorid = REQUESTORID;
                requestParams.requestsrc = String.IsNullOrEmpty(_son) ? REQUESTSRC_PRODUCTCODE : REQUESTSRC;

                requestParams.version = VERSION;
                requestParams.authid = _autheticationId;
                // May be null when logging after an authentication that was never followed by a
                // successful license request.
                requestParams.requestid = _requestId;
                requestParams.attribute1 = _products;

                rptLogRequest.CustomerLicensingReportRequestMsg = requestParams;

                _licenseServiceclient.CustomerLicensingReportAsync(rptLogRequest.CustomerLicensingReportRequestMsg);
            }
        }

        /// <summary>
        /// Look up the translated "service not available" message in the ResourceDictionary
        /// of the selected language and throw it as a LicenseServiceException.
        /// </summary>
        private void ThrowServiceNotAvailable()
        {
            // Sets the shared fields as an error response would, so they describe this failure
            // once the exception is thrown.
            _status = "E";
            _messageCode = "error.service.not.available";
            // as String gives null when the entry is not a string, and the exception is then built
            // with a null message.
            _messageText = Resources[_messageCode] as String;
            _messageUrl = null;
            _messageParameters = null;
            throw new LicenseServiceException(_messageText);
        }

        /// <summary>
        /// Convert a secure string to a normal one. The password is extracted in clear text,
        /// and does not receive the benefits of secure string. Although it would be possible to 
        /// wrap the WCF string in a secure wrapper, lets keep it simple for the time being.
        /// </summary>
        /// <param name="securePassword">The SecureString to be converted to a normal string</param>
        /// <returns>The plain text password as a string</returns>
        private static String ConvertToUnsecureString(SecureString securePassword)
        {
            if (securePassword == null)
                throw new ArgumentNullException("securePassword");

            // SecureStringToGlobalAllocUnicode copies the secret into unmanaged memory. The
            // finally zeroes and frees that buffer even if PtrToStringUni throws, leaving only the
            // returned managed copy.
            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }
    }
}
