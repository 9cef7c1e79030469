/*
 * Wraps the generated account service client for two jobs: checking a username and password, and
 * registering a new account. Each create call stamps the request with the requestor id, an RFC
 * 1123 UTC timestamp and an MD5 hex token built from the seed, the requestor id and the UTC day of
 * month. It then fills key/value attribute entries from the caller's data. Passwords leave
 * SecureString form only while a request is being built. Calls block on the async client methods,
 * and any non-zero return code becomes a LicenseServiceException carrying text from the service or
 * from Resources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Valbeza.Account;

namespace LicenseWizard.Model
{
    public class AccountServiceHelper
    {
        /// <summary>
        /// Used twice per request: as the requestorId field and as part of the string hashed by
        /// GetRequestMD5Token.
        /// </summary>
        static readonly string requestorId = "REQUESTOR_ID_PLACEHOLDER";
        /// <summary>
        /// Only ever used as the prefix of the hashed token string; it is never sent on its own.
        /// </summary>
        static readonly string seed = "SEED_PLACEHOLDER";
        /// <summary>
        /// Matches any run from '&lt;' to the next '&gt;', so RemoveTags turns
        /// "&lt;b&gt;Bad&lt;/b&gt; mail" into "Bad mail".
        /// </summary>
        private const string TagsPattern = "<[^>]+>";
        /// <summary>
        /// Supplies localized messages by key, such as error.account.exists; a value that is not a
        /// string becomes null through the 'as string' casts.
        /// </summary>
        private ResourceDictionary Resources { get; set; }

        ValbezaAccountServiceClient _accountServiceClient;

        public AccountServiceHelper(ResourceDictionary resources) : this(null, resources)
        {
        }

        /// <summary>
        /// A null url uses the endpoint configuration named ValbezaAccountServicePort. Otherwise a
        /// default BasicHttpBinding points at the given address.
        /// </summary>
        public AccountServiceHelper(string url, ResourceDictionary resources)
        {
            Resources = resources;

            if (url != null)
            {
                var binding = new BasicHttpBinding();
                var endPoint = new EndpointAddress(url);
                _accountServiceClient = new ValbezaAccountServiceClient(binding, endPoint);
            }
            else
            {
                _accountServiceClient = new ValbezaAccountServiceClient(ValbezaAccountServiceClient.EndpointConfiguration.ValbezaAccountServicePort);
            }
        }

        /// <summary>
        /// Returns the service's boolean answer for the pair. A null password throws
        /// ArgumentNullException before any call, and the thread blocks on .Result until the
        /// service replies.
        /// </summary>
        public bool VerifyAccount(string username, System.Security.SecureString password)
        {
            var unsecurePassword = ConvertToUnsecureString(password);

            var response = _accountServiceClient.isPasswordAsync(username, unsecurePassword).Result;

            return response.@return;
        }

        /// <summary>
        /// Registers a full profile with 13 attribute entries, or 14 when IsStudent adds a student
        /// group flag. Return codes map as follows: 0 returns normally, 2 throws the localized
        /// duplicate-account text, and 1 or any unknown code throws the service message with its
        /// tags stripped.
        /// </summary>
        public void CreateAccount(AccountInfo accountInfo)
        {
            // Converted to UTC so the timestamp string and the day fed to the token both follow
            // the UTC calendar; near midnight the UTC day can differ from the local day.
            var utcNow = DateTime.Now.ToUniversalTime();

            var request = new createAccount();
            request.accountRequest = new valbezaAccountRequest();
            request.accountRequest.requestMd5 = GetRequestMD5Token(requestorId, utcNow);
            request.accountRequest.requestorId = requestorId;
            // The "R" format writes RFC 1123 text with a GMT suffix and does not convert, so it is
            // right only because the value is already UTC.
            request.accountRequest.requestTimestamp = utcNow.ToString("R");
            // The array size fixes the slot count: indexes 0 to 12 are always filled and index 13
            // only for students, so adding a field means changing this number and the index
            // sequence together.
            request.accountRequest.attributeValues = new valbezaAccountRequestEntry[13 + (accountInfo.IsStudent ? 1 : 0)];
            request.accountRequest.attributeValues[0] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[0].key = "givenname";
            request.accountRequest.attributeValues[0].value = accountInfo.FirstName;
            request.accountRequest.attributeValues[1] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[1].key = "sn";
            request.accountRequest.attributeValues[1].value = accountInfo.LastName;
            request.accountRequest.attributeValues[2] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[2].key = "mail";
            request.accountRequest.attributeValues[2].value = accountInfo.EMail;
            request.accountRequest.attributeValues[3] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[3].key = "userpassword";
            // The password becomes a managed string here; a null Password throws
            // ArgumentNullException before the service is called.
            request.accountRequest.attributeValues[3].value = ConvertToUnsecureString(accountInfo.Password);
            request.accountRequest.attributeValues[4] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[4].key = "title";
            request.accountRequest.attributeValues[4].value = accountInfo.Title;
            request.accountRequest.attributeValues[5] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[5].key = "ptccustomername";
            request.accountRequest.attributeValues[5].value = accountInfo.Company;
            request.accountRequest.attributeValues[6] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[6].key = "postaladdress";
            request.accountRequest.attributeValues[6].value = accountInfo.Address;
            request.accountRequest.attributeValues[7] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[7].key = "ptccity";
            request.accountRequest.attributeValues[7].value = accountInfo.City;
            request.accountRequest.attributeValues[8] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[8].key = "st";
            request.accountRequest.attributeValues[8].value = accountInfo.State;
            request.accountRequest.attributeValues[9] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[9].key = "postalcode";
            request.accountRequest.attributeValues[9].value = accountInfo.ZipCode;
            request.accountRequest.attributeValues[10] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[10].key = "c";
            request.accountRequest.attributeValues[10].value = accountInfo.Country;
            request.accountRequest.attributeValues[11] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[11].key = "telephonenumber";
            request.accountRequest.attributeValues[11].value = accountInfo.Phone;
            request.accountRequest.attributeValues[12] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[12].key = "preferredlanguage";
            // Taken from the calling thread's UI culture; under LicenseService that is the
            // wizard's UI culture, restored by its BackgroundWorker.
            request.accountRequest.attributeValues[12].value = GetPreferredLanguage();
            if (accountInfo.IsStudent)
            {
                request.accountRequest.attributeValues[13] = new valbezaAccountRequestEntry();
                request.accountRequest.attributeValues[13].key = "ptcgroups~ptcstudent";
                request.accountRequest.attributeValues[13].value = "Y";
            }

            // Blocks on the async call; a failure in the service call surfaces from .Result
            // wrapped in AggregateException.
            var response = _accountServiceClient.createAccountAsync(request.accountRequest).Result;
            var responseCode = response.@return.returnCode;
            var responseMessage = response.@return.returnMsg;

            switch (responseCode)
            {
                case 0:
                    // Account created
                    break;
                case 1: // some of the account inputs are invalid. Refer to returnMsg for details.
                    throw new LicenseServiceException(RemoveTags(responseMessage));
                case 2: // Duplicate email. Account already registered.
                    throw new LicenseServiceException(Resources["error.account.exists"] as string);
                default:
                    throw new LicenseServiceException(RemoveTags(responseMessage));
            }
        }

        /// <summary>
        /// Strips markup from service messages before they are shown; a null message makes
        /// Regex.Replace throw ArgumentNullException.
        /// </summary>
        private static string RemoveTags(string resource)
        {
            return Regex.Replace(resource, TagsPattern, string.Empty);
        }

        /// <summary>
        /// Maps the UI culture to a language code, defaulting to "en". Examples: de-DE gives "de",
        /// zh-TW gives "zh-tw", and zh-HK or pt-BR give "en", because only the listed two-letter
        /// codes and the two Chinese names pass.
        /// </summary>
        internal static string GetPreferredLanguage()
        {
            var lang = "en";
            var supportedLanguages = new List<string> { "fr", "de", "it", "ja", "ko", "ru", "es" };
            var shortName = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
            if (supportedLanguages.Contains(shortName))
            {
                lang = shortName;
            }
            else if (shortName == "zh")
            {
                // Chinese needs the full culture name, since the two-letter code alone does not
                // separate the two accepted variants.
                var longName = CultureInfo.CurrentUICulture.Name.ToLower();
                if (longName == "zh-cn" || longName == "zh-tw")
                {
                    lang = longName;
                }
            }

            return lang;
        }

        /// <summary>
        /// Registers an account from name, e-mail and password only, with four attributes and no
        /// language or student flag. Its code mapping differs from the other overload: code 1
        /// throws the localized duplicate-account text, and other non-zero codes throw the raw
        /// service message without tag stripping.
        /// </summary>
        public void CreateAccount(string firstName, string lastName, string email, System.Security.SecureString password)
        {
            var utcNow = DateTime.Now.ToUniversalTime();

            var request = new createAccount();
            request.accountRequest = new valbezaAccountRequest();
            request.accountRequest.requestMd5 = GetRequestMD5Token(requestorId, utcNow);
            request.accountRequest.requestorId = requestorId;
            request.accountRequest.requestTimestamp = utcNow.ToString("R");
            request.accountRequest.attributeValues = new valbezaAccountRequestEntry[4];
            request.accountRequest.attributeValues[0] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[0].key = "givenname";
            request.accountRequest.attributeValues[0].value = firstName;
            request.accountRequest.attributeValues[1] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[1].key = "sn";
            request.accountRequest.attributeValues[1].value = lastName;
            request.accountRequest.attributeValues[2] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[2].key = "mail";
            request.accountRequest.attributeValues[2].value = email;
            request.accountRequest.attributeValues[3] = new valbezaAccountRequestEntry();
            request.accountRequest.attributeValues[3].key = "userpassword";
            request.accountRequest.attributeValues[3].value = ConvertToUnsecureString(password);

            var response = _accountServiceClient.createAccountAsync(request.accountRequest).Result;
            var responseCode = response.@return.returnCode;
            var responseMessage = response.@return.returnMsg;

            switch (responseCode)
            {
                case 0:
                    // Account created
                    break;
                case 1:
                    throw new LicenseServiceException(Resources["error.account.exists"] as string);
                default:
                    throw new LicenseServiceException(responseMessage);
            }
        }

        /// <summary>
        /// Copies the SecureString into an unmanaged Unicode buffer and reads it back into a
        /// managed string. The finally block zeroes and frees that buffer even if reading fails;
        /// the returned string is an ordinary managed string.
        /// </summary>
        private static string ConvertToUnsecureString(System.Security.SecureString securePassword)
        {
            if (securePassword == null)
            {
                throw new ArgumentNullException("securePassword");
            }

            var unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }

        /// <summary>
        /// Concatenates the seed, the requestor id and the two-digit day, hashes the UTF-8 bytes
        /// with MD5, and returns the 16 digest bytes as 32 uppercase hex characters. Day 7
        /// contributes "07", so every request on that day gets the same token, and the same token
        /// recurs on day 7 of later months.
        /// </summary>
        private string GetRequestMD5Token(string requestorId, DateTime now)
        {
            var days = now.Day;
            var token = $"{seed}{requestorId}{days:00}";

            var md5 = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(token));
            var sb = new StringBuilder();

            foreach(var b in md5)
            {
                // X2 pads each byte to two uppercase hex digits, so 0x0A becomes "0A" and the
                // output length stays fixed.
                sb.Append($"{b:X2}");
            }

            return sb.ToString();
        }

    }
}
