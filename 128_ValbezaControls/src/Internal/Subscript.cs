using System.Windows.Documents;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// The literal subscript of a name in a text span: shown smaller and lower.
    /// </summary>
    internal class Subscript : Span
    {
        public Subscript()
        {
            BaselineAlignment = System.Windows.BaselineAlignment.Subscript;
        }

        public Subscript(Inline childInline)
            : base(childInline)
        {
            BaselineAlignment = System.Windows.BaselineAlignment.Subscript;
        }
    }
}
