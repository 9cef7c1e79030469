/*
 * Automation wrapper around a worksheet TemplatedTextBox. It is built either from an existing
 * control or from a format string that creates a new control. It reads and sets the template
 * format and reads the control's current text.
 */
using Valbeza.Controls.Worksheet;
using System;
using Valbeza.Controls.Text;

namespace Valbeza.SpiritAutomation
{
    public class TemplatedTextBoxApi : RegionApi
    {
        private readonly Controls.Worksheet.TemplatedTextBox _textBoxControl;
        public TemplatedTextBoxApi(Valbeza.Controls.Worksheet.TemplatedTextBox templatedTextBox)
            : base(templatedTextBox, null)
        {
            _textBoxControl = templatedTextBox;
        }

        /// <summary>
        /// Creates a fresh control with TemplateFormat already set, then delegates to the wrapping
        /// constructor.
        /// </summary>
        public TemplatedTextBoxApi(String templateFormat) : this(new Valbeza.Controls.Worksheet.TemplatedTextBox { TemplateFormat = templateFormat })
        { }

        public String TemplateFormat { get { return _textBoxControl.TemplateFormat; } }

        public void SetTemplateFormat(String templateFormat)
        {
            _textBoxControl.TemplateFormat = templateFormat;
        }
        public String RegionText { get { return _textBoxControl.Text; } }
    }
}
