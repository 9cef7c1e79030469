using System;
using System.Runtime.InteropServices;

namespace MCDXConverter7
{
    /// <summary>
    /// Math control type enumerated values.
    /// </summary>
    [Guid("A165AE4B-DEB0-4BF7-A647-8DA0122FC14F")]
    [ComVisible(true)]
    public enum MathControlType
    {
        /// <summary>
        /// Implicit values run from 0: CheckBox 0, RadioBtn 1, PushBtn 2, TextBox 3, ListBox 4,
        /// Slider 5. Reordering changes what a native caller's integer maps to.
        /// </summary>
        CheckBox,
        RadioBtn,
        PushBtn,
        TextBox,
        ListBox,
        /// <summary>
        /// Last value, 5. New control types belong after it.
        /// </summary>
        Slider
    }

    /// <summary>
    /// HTML control type enumerated values.
    /// </summary>
    [Guid("A72B4767-3485-4CDC-80B4-85FE2B479143")]
    [ComVisible(true)]
    public enum WebControlType
    {
        /// <summary>
        /// Implicit values run from 0: TextBox 0, Select 1, Submit 2, Checkbox 3, RadioBtn 4. These
        /// numbers are separate from MathControlType even where the names match.
        /// </summary>
        TextBox,
        Select,
        Submit,
        Checkbox,
        /// <summary>
        /// Last value, 4. Append new kinds here so existing numbers stay put.
        /// </summary>
        RadioBtn
    }

    /// <summary>
    /// Represents the interface for web control (html version of math control) region.
    /// </summary>
    [Guid("A91075F8-AA88-4321-BC15-9FDA382B5A3E")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWebControlRegion
    {
        /// <summary>
        /// Set whether math control region has output or not.
        /// </summary>
        /// <param name="output">The string expression specifies whether math control region has output or not.</param>
        void SetOutputExpression([MarshalAs(UnmanagedType.BStr)]string output);

        /// <summary>
        /// Sets the type of the web control.
        /// </summary>
        /// <param name="webControlType">Type of the web control.</param>
        void SetWebControlType(WebControlType webControlType);

        /// <summary>
        /// Sets the content of the container HTML.
        /// </summary>
        /// <param name="htmlContent">Content of the HTML.</param>
        void SetContainerHtmlContent([MarshalAs(UnmanagedType.BStr)]string htmlContent);

        /// <summary>
        /// Adds the attribute to the container.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        void AddContainerAttribute([MarshalAs(UnmanagedType.BStr)]string name, object value);

        /// <summary>
        /// Adds the attribute to the control (the control inside container).
        /// </summary>
        /// <param name="name">The name of attribute.</param>
        /// <param name="value">The value  of attribute.</param>
        void AddControlAttribute([MarshalAs(UnmanagedType.BStr)]string name, object value);

        /// <summary>
        /// Adds the control element (if the control is combobox or radiobutton group then control element is the item of combobox or radiobutton).
        /// </summary>
        /// <param name="name">The name of control element.</param>
        /// <param name="value">The value of control element.</param>
        /// <param name="isSelected">The isSelected value, the value that can be default, true or false.</param>
        void AddControlElement([MarshalAs(UnmanagedType.BStr)]string name, object value, object isSelected);

        /// <summary>
        /// Sets the storage path.
        /// </summary>
        /// <param name="storagePath">The storage path.</param>
        void SetStoragePath([MarshalAs(UnmanagedType.BStr)]string storagePath);
    }
}
