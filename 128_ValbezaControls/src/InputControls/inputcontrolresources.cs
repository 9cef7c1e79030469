/*
 * A resource dictionary backed by markup. A shared instance is created eagerly in a static field,
 * and every construction loads the markup.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Markup;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.InputControls
{
    public partial class InputControlResources : ResourceDictionary
    {
        public static InputControlResources Instance = new InputControlResources();

        public InputControlResources()
        {
            InitializeComponent();
        }
    }
}
