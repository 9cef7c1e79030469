using System;
using System.Runtime.InteropServices;
using static MCDXConverter12.McdxConverterHelper;

namespace MCDXConverter12;

public class Program
{
    [STAThread]
    public static int Main(string[] args)
    {
        // Detect whether this instance was started by COM (e.g. CreateProcess for out-of-proc local server)
        var isLocalServerLaunch = false;
        foreach (var arg in args)
        {
            if (string.Equals(arg, "/Embedding", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(arg, "-Embedding", StringComparison.OrdinalIgnoreCase))
            {
                isLocalServerLaunch = true;
                break;
            }
        }

        // Exit code 2 when not started by COM, 1 when registration fails, int.MaxValue for other
        // errors.
        if (!isLocalServerLaunch)
        {
            // Not COM-launched: return an error code.
            return 2;
        }

        uint classFactoryRegistration = 0;
        try
        {
            // register Class Factory
            var hr = ComNativeExternalApi.CoRegisterClassObject(new Guid("B595640E-357A-44DF-8EEC-54755248EEEE"),
                new MCDXConverterClassFactory(), ComInteropEnums.CLSCTX.CLSCTX_LOCAL_SERVER,
                ComInteropEnums.REGCLS.REGCLS_SINGLEUSE, out classFactoryRegistration);

            if (hr != HRESULT.S_OK)
            {
                throw new ApplicationException("CoRegisterClassObject failed with error 0x" + hr.ToString("X"));
            }

            RunApplication();
        }
        catch (ApplicationException)
        {
            return 1;
        }
        catch (Exception)
        {
            return int.MaxValue;
        }
        finally
        {
            // revoke Class Factory
            ComNativeExternalApi.CoRevokeClassObject(classFactoryRegistration);
        }

        return HRESULT.S_OK;

        // The message loop is a WPF application; calling it from here, not from Main's body, lets
        // Main be compiled and answer where the WPF assemblies are absent.
        static void RunApplication() => MCDXConverterComHelper.Run();
    }
}
