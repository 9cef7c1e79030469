// Stand-in for the legacy application's automation server: the COM class E62DA93B-... that
// ConverterLoader.XmcdToMcdxConverter starts to open legacy worksheets and save them in the new
// format. The real server is a native program that can't be had here; this plain .NET class is
// what the class id finds instead (ConverterLoader.ComClassLocator). It reads the worksheet file's
// XML and, asked to save in the new format, hands the regions to the package converter.
using System.Runtime.InteropServices;
using mcautomation;

namespace LegacyApplication
{
    [Guid("E62DA93B-5050-41EC-8A8C-18F3AB1B40E9")]
    public class Application : mcautomation.Application, IMathcadApplication2
    {
        // The server version this stands in for, the one the converter loader accepts.
        private const string ServerVersion = "12.0.0.1";

        private readonly Worksheets _worksheets = new Worksheets();

        public string Name => "Legacy application stand-in";

        public mcautomation.Worksheets Worksheets => _worksheets;

        public string Version => ServerVersion;

        // No window: the handle is zero.
        public int HWND => 0;

        public void Quit(MCSaveOption SaveOption)
        {
            CloseAll(SaveOption);
        }

        public void CloseAll(MCSaveOption SaveOption)
        {
            _worksheets.CloseAll(SaveOption);
        }

        // The stand-in shows no message boxes, the one option asked for.
        public void SetOption(MCAppOption option, object val)
        {
        }

        // The interface's slot fillers: the compiler does not count them as members to implement,
        // but Mono's type loader does and finds them by name.
        public virtual void _VtblGap1_4() => throw new System.NotSupportedException();
        public virtual void _VtblGap2_12() => throw new System.NotSupportedException();
        public virtual void _VtblGap3_3() => throw new System.NotSupportedException();
        public virtual void _VtblGap4_3() => throw new System.NotSupportedException();
    }
}
