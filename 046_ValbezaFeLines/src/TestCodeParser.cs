/*
 * Declares TestCodeParser, a class with no members or behaviour.
 */
using System.Windows.Threading;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    public class TestCodeParser
    {
    }
}
