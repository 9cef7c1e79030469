using System.IO;
using System.Reflection;

namespace dralevik.Properties {
    // The empty workbooks WRITEEXCEL starts a new file from (Resources/template.xlsx and
    // template1.xlsm, embedded under these names).
    internal static class Resources {
        internal static byte[] template { get { return Read("dralevik.Properties.Resources.template"); } }

        internal static byte[] template1 { get { return Read("dralevik.Properties.Resources.template1"); } }

        static byte[] Read(string name) {
            using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream(name))
            using (MemoryStream m = new MemoryStream()) {
                s.CopyTo(m);
                return m.ToArray();
            }
        }
    }
}
