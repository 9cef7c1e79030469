// Stand-in host of the licence and account web services (see RefusingLicenseService and
// RefusingAccountService): serves both at the addresses of its configuration until Enter is
// pressed.
using System;
using System.ServiceModel;
using Valbeza.Account;
using Valbeza.License;

namespace LicenseServer
{
    public static class Program
    {
        public static void Main()
        {
            var hosts = new[] { new ServiceHost(typeof(RefusingLicenseService)), new ServiceHost(typeof(RefusingAccountService)) };
            Open(hosts);
            Console.ReadLine();
            Array.ForEach(hosts, host => host.Close());
        }

        /// <summary>
        /// Serves both services at the given addresses (tests).
        /// </summary>
        public static ServiceHost[] Open(Uri licenseServiceAddress, Uri accountServiceAddress)
        {
            var licenseHost = new ServiceHost(typeof(RefusingLicenseService));
            licenseHost.AddServiceEndpoint(typeof(ILicenseService), new BasicHttpBinding(), licenseServiceAddress);
            var accountHost = new ServiceHost(typeof(RefusingAccountService));
            accountHost.AddServiceEndpoint(typeof(IValbezaAccountService), new BasicHttpBinding(), accountServiceAddress);
            var hosts = new[] { licenseHost, accountHost };
            Open(hosts);
            return hosts;
        }

        private static void Open(ServiceHost[] hosts)
        {
            foreach (var host in hosts)
            {
                host.Open();
                foreach (var endpoint in host.Description.Endpoints)
                {
                    Console.WriteLine("Refusing stand-in answers at " + endpoint.Address);
                }
            }
        }
    }
}
