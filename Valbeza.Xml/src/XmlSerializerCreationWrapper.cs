using System;
using System.Globalization;
using System.Threading;

namespace Valbeza.Xml
{
    /// <summary>
    /// Scope for creating XmlSerializers: the thread runs with the invariant culture until the
    /// scope is disposed, so the serializer does not depend on the user's locale.
    /// </summary>
    public sealed class XmlSerializerCreationWrapper : IDisposable
    {
        private readonly CultureInfo _culture;
        private readonly CultureInfo _uiCulture;

        public XmlSerializerCreationWrapper()
        {
            _culture = Thread.CurrentThread.CurrentCulture;
            _uiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }
    }
}
