/*
 * Resource dictionary filled from its XAML by InitializeComponent. KeysOwnerTypes exposes a
 * one-entry array holding typeof(HyperlinkInputValidationErrorKeys).
 */
using System;
using System.Windows;

namespace Valbeza.Controls.Text
{
    public partial class HyperlinkDialogErrorsResourceDictionary : ResourceDictionary
    {
        public static readonly Type[] KeysOwnerTypes = { typeof(HyperlinkInputValidationErrorKeys) };

        public HyperlinkDialogErrorsResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
