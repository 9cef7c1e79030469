/*
 * Runner contract with a write-only culture and a single Run entry point.
 */
using System.Globalization;

namespace Valbeza.FeLines
{
    public interface IFeLinesRunner
    {
        CultureInfo Culture { set; }

        void Run();
    }
}
