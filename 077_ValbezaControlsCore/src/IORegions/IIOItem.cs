/*
 * Describes one tagged input or output item: its owning region, identifier S-expression, alias and
 * direction.
 */
using System.Windows;

namespace Valbeza.Controls.Core.IORegions
{
    public interface IIOItem
    {
        DependencyObject Region { get; }
        string IdSexp { get; }
        string Alias { get; set; }
        bool IsInput { get;}        

        void ShowInWorksheet();
    }
}
