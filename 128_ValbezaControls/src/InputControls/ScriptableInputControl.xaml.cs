/*
 * WPF control that hosts another input control inside its grid and uses that child's view model as
 * its own data context. The child is added once the XAML has loaded. The IInputControlBase members
 * are implemented explicitly by forwarding to the inherited element properties.
 */
using System;
namespace Valbeza.Controls.InputControls;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/// <summary>
/// Interaction logic for ScriptableInputControl.xaml
/// </summary>
public partial class ScriptableInputControl : BaseScriptableInputControl, IInputScriptableResizeControl
{
    public static readonly Type TypeOfThis = typeof( ScriptableInputControl );

    /// <summary>
    /// Registered as a bubbling routed event with this class as its owner type.
    /// </summary>
    public static readonly RoutedEvent ScriptableEditingModeLostFocusEvent =
        EventManager.RegisterRoutedEvent( "ComboBoxEditingModeLostFocus", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), TypeOfThis );


    public ScriptableInputControl( UIElement compositeChildControl )
    {
        // The child must implement IInputControl, or the cast throws InvalidCastException; the
        // child's view model becomes this control's view model.
        _viewModel = ((IInputControl) compositeChildControl).ViewModel;

        DataContext = _viewModel;

        InitializeComponent();

        // gridCompositeControl exists only after InitializeComponent has run, so the child must be
        // added after that call.
        gridCompositeControl.Children.Add( compositeChildControl );
    }


    #region IInputControlBase methods and properties

    Brush IInputControlBase.Background
    {
        get
        {
            return base.Background;
        }

        set
        {
            base.Background = value;
        }
    }


    bool IInputControlBase.IsVisible
    {
        get
        {
            return base.IsVisible;
        }
    }


    bool IInputControlBase.IsHitTestVisible
    {
        get
        {
            return base.IsHitTestVisible;
        }

        set
        {
            base.IsHitTestVisible = value;
        }
    }


    bool IInputControlBase.IsFocused
    {
        get
        {
            return base.IsFocused;
        }
    }


    /// <summary>
    /// The interface exposes only a setter here; reads go through the inherited property.
    /// </summary>
    bool IInputControlBase.IsEnabled { set
    {
        base.IsEnabled = value;
    } }


    event DependencyPropertyChangedEventHandler? IInputControlBase.IsVisibleChanged
    {
        add
        {
            base.IsVisibleChanged += value;
        }

        remove
        {
            base.IsVisibleChanged -= value;
        }
    }


    Size IInputControlBase.RenderSize
    {
        get
        {
            return base.RenderSize;
        }
    }

    #endregion IInputControlBase methods and properties


    public void EditingCompleted( bool shouldKeepFocus )
    {
    }
}
