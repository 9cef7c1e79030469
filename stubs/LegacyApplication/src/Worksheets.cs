// Stand-in for the legacy application's worksheet collection (see Application.cs).
using System.Collections.Generic;
using mcautomation;

namespace LegacyApplication
{
    public class Worksheets : mcautomation.Worksheets
    {
        private readonly List<Worksheet> _open = new List<Worksheet>();

        public IMathcadWorksheet Open(string pFileName)
        {
            var worksheet = new Worksheet(this, pFileName);
            _open.Add(worksheet);
            return worksheet;
        }

        internal void Closed(Worksheet worksheet)
        {
            _open.Remove(worksheet);
        }

        internal void CloseAll(MCSaveOption saveOption)
        {
            foreach (var worksheet in _open.ToArray())
            {
                worksheet.Close(saveOption);
            }
        }

        // The interface's slot fillers: the compiler does not count them as members to implement,
        // but Mono's type loader does and finds them by name.
        public virtual void _VtblGap1_3() => throw new System.NotSupportedException();
    }
}
