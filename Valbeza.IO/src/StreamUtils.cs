using System.IO;

namespace Valbeza.IO
{
    public static class StreamUtils
    {
        /// <summary>
        /// Copies the rest of the source into the target, from the source's current position.
        /// </summary>
        public static void CopyStream(Stream source, Stream target)
        {
            source.CopyTo(target);
        }
    }
}
