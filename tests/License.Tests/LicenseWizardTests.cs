/*
 * Exercises the licence wizard without its pages. Command-line options go through the argument
 * class and Parser. Login, account creation and licence requests go through the generated service
 * clients. The RefusingServers fixture hosts the stub licence and account services on a loopback
 * port once for the whole class. Each service test builds its own client on BasicHttpBinding
 * against the fixture's addresses and checks the shape of the refusal: false, a nonzero return
 * code, or status E with no licence file.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text.RegularExpressions;
using LicenseWizard;
using LicenseWizard.Model;
using Valbeza.Account;
using Valbeza.License;
using Valbeza.ThirdParty;
using Xunit;

namespace License.Tests
{
    // The refusing licence and account servers (stubs/LicenseServer), served on this machine.
    public sealed class RefusingServers : IDisposable
    {
        private readonly ServiceHost[] _hosts;

        public RefusingServers()
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped right away
            // so the service hosts can take that port for both endpoints.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Both services share the one port and differ only by path.
            LicenseServiceAddress = new EndpointAddress($"http://localhost:{port}/LicenseService");
            AccountServiceAddress = new EndpointAddress($"http://localhost:{port}/AccountService");
            // Open returns the hosts it started; they stay open until Dispose closes each one.
            _hosts = LicenseServer.Program.Open(LicenseServiceAddress.Uri, AccountServiceAddress.Uri);
        }

        public EndpointAddress LicenseServiceAddress { get; }

        public EndpointAddress AccountServiceAddress { get; }

        public void Dispose() => Array.ForEach(_hosts, host => host.Close());
    }

    // The WPF pages don't run here: the options go through App's argument class and parser, the
    // login and the licence request through the service proxies as LicenseServiceHelper and
    // AccountServiceHelper call them.
    public class LicenseWizardTests : IClassFixture<RefusingServers>
    {
        private readonly RefusingServers _servers;

        public LicenseWizardTests(RefusingServers servers) => _servers = servers;

        /// <summary>
        /// The arguments object is filled in place. Every error line the parser reports is appended
        /// to one string, and the return value says whether parsing succeeded.
        /// </summary>
        private static bool Parse(LicenseWizardCommandLineArguments arguments, out string errors, params string[] args)
        {
            var text = "";
            var ok = Parser.ParseArgumentsWithUsage(args, arguments, error => text += error + Environment.NewLine);
            errors = text;
            return ok;
        }

        [Fact]
        public void OptionsSetWhatTheWizardStartsWith()
        {
            var defaults = new LicenseWizardCommandLineArguments();
            // With no arguments the fields keep their initial values: licence type purchased, the
            // trial option on, the no-licence option off, and no culture.
            Assert.True(Parse(defaults, out _));
            Assert.Equal("purchased", defaults.DefaultLicenseType);
            Assert.True(defaults.IncludeTrialLicenseOption);
            Assert.False(defaults.IncludeNoLicenseOption);
            Assert.Null(defaults.Culture);

            var given = new LicenseWizardCommandLineArguments();
            // Options take the form /letter:value. Here c sets the culture, h the host id, l the
            // licence type and p the product code; /n turns the no-licence option on and /t- turns
            // the trial option off.
            Assert.True(Parse(given, out _, "/c:de-DE", "/h:00-1A-2B-3C-4D-5E", "/l:trial", "/p:ABCDEFGH1234567ABCDEFG", "/n", "/t-"));
            Assert.Equal("de-DE", given.Culture);
            Assert.Equal("00-1A-2B-3C-4D-5E", given.HostId);
            Assert.Equal("trial", given.DefaultLicenseType);
            Assert.Equal("ABCDEFGH1234567ABCDEFG", given.ProductCode);
            Assert.True(given.IncludeNoLicenseOption);
            Assert.False(given.IncludeTrialLicenseOption);
        }

        [Fact]
        public void UnknownOptionStopsTheStartWithTheUsage()
        {
            // An unknown option makes parsing fail. The error text quotes the offending argument
            // and includes the usage, which names /productCode.
            Assert.False(Parse(new LicenseWizardCommandLineArguments(), out var errors, "/x:1"));
            Assert.Contains("'/x:1'", errors);
            Assert.Contains("/productCode", errors);
        }

        [Fact]
        public void HostIdsAreHyphenatedMacAddresses()
        {
            // Host ids come from this machine's network interfaces, so only their form is checked:
            // upper-case hex pairs joined by hyphens, with no repeats. An empty list passes.
            var hostIds = NetworkInterfaces.GetHostIds();
            Assert.All(hostIds, id => Assert.Matches("^[0-9A-F]{2}(-[0-9A-F]{2})+$", id));
            Assert.Equal(hostIds.Count, hostIds.Distinct().Count());
        }

        [Fact]
        public void LoginIsRefused()
        {
            var client = new ValbezaAccountServiceClient(new BasicHttpBinding(), _servers.AccountServiceAddress);
            // The Async call returns a task; .Result blocks until the response arrives, and
            // @return carries the answer.
            Assert.False(client.isPasswordAsync("user@example.com", "secret").Result.@return);
        }

        [Fact]
        public void AccountIsNotCreated()
        {
            var client = new ValbezaAccountServiceClient(new BasicHttpBinding(), _servers.AccountServiceAddress);
            var request = new valbezaAccountRequest
            {
                requestorId = "REQUESTOR_ID_PLACEHOLDER",
                attributeValues = new[] { new valbezaAccountRequestEntry { key = "mail", value = "user@example.com" } }
            };
            // A refused account creation gives a nonzero returnCode together with a message.
            var answer = client.createAccountAsync(request).Result.@return;
            Assert.NotEqual(0, answer.returnCode);
            Assert.False(string.IsNullOrEmpty(answer.returnMsg));
        }

        [Fact]
        public void LicenseRequestIsRefusedAndNoLicenseFileIsSent()
        {
            var client = new LicenseServiceClient(new BasicHttpBinding(), _servers.LicenseServiceAddress);
            var auth = client.AuthenticationAsync(new authenticationRequestMsgV2
            {
                requestorid = "YOUR_REQUESTOR_ID", requestsrc = "TRIAL-MATHCAD", version = "2", username = "user@example.com",
                password = "secret", currententitlementtype = "PRODUCTCODE", currententitlementvalue = "00000000EXPRESS12TRIAL", licensetype = "L"
            }).Result.AuthenticationResponseMsg;
            // Status E marks the refusal, and the message text repeats the user name.
            Assert.Equal("E", auth.status);
            Assert.Contains("user@example.com", auth.msgtext);

            // The licence request and the licence file request are refused the same way, and the
            // file response carries no file.
            var request = client.LicenseRequestAsync(new licenseRequestMsgV2 { hardwareid = "00-1A-2B-3C-4D-5E" }).Result.LicenseRequestResponseMsg;
            Assert.Equal("E", request.status);
            var file = client.LicenseFileRequestAsync(new licenseFileRequestMsgV2()).Result.LicenseFileRequestResponseMsg;
            Assert.Equal("E", file.status);
            Assert.Null(file.licensefile);
        }
    }
}
