/*
 * Resource dictionary that loads its XAML on construction and exposes a static array holding the
 * InputControlEditorErrors type.
 */
using System;
namespace Valbeza.Controls.InputControls;

using System.Windows;

public partial class InputControlEditorResourceDirectory : ResourceDictionary
{
    public InputControlEditorResourceDirectory()
    {
        InitializeComponent();
    }


    public static readonly Type[] KeysOwnerTypes = new Type[]
    {
        typeof(InputControlEditorErrors)
    };
}
