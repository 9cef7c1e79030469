using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Spirit
{
    /// <summary>
    /// Derived from TextBox to move position of the caret up before the text is first selected.
    /// </summary>
    public class AliasTextBox : TextBox
    {
        /// <summary>
        /// Executed right before the OnMouseDown call in the base control.
        /// </summary>
        public event Action<TextBox> PreMouseDown;

        protected override void OnMouseDown ( MouseButtonEventArgs e )
        {
            // With no subscribers the event is skipped.
            if ( PreMouseDown != null )
                PreMouseDown.Invoke(this);
            // Subscribers run before base handling, so they act before the base control reacts to
            // the click.
            base.OnMouseDown(e);
        }
    }
}
