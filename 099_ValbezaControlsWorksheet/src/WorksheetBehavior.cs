/*
 * Connects a worksheet view model to a WPF element through an attached property. Once a view model
 * is set, the element's text, key, mouse, routed and command events are forwarded to it, and its
 * return values usually decide whether each event is marked handled. All wiring happens in the
 * change callback. Handlers are only ever added, so each non-null value set adds a further set. A
 * preview mouse press that is handled or throws re-raises a blocked-press event, which the view
 * model also receives.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.Text;
using Valbeza.Wpf;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using static Valbeza.Wpf.UndoRedoHelper;


namespace Valbeza.Controls.Worksheet
{
    public static class WorksheetBehavior
    {
        /// <summary>
        /// Attached property holding the view model, with a null default. Every change runs
        /// OnUIEventsHandlerChanged.
        /// </summary>
        public static readonly DependencyProperty UIEventsHandlerProperty =
            DependencyProperty.RegisterAttached("UIEventsHandler", typeof(IWorksheetViewModel), typeof(WorksheetBehavior), new PropertyMetadata(null, OnUIEventsHandlerChanged));

        /// <summary>
        /// Skips a null element or a null view model, so this setter cannot clear the property.
        /// </summary>
        public static void SetUIEventsHandler(UIElement element, IWorksheetViewModel viewModel)
        {
            if (element != null && viewModel != null)
            {
                element.SetValue(UIEventsHandlerProperty, viewModel);
                
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static IWorksheetViewModel GetUIEventsHandler(UIElement element)
        {
            // Yields null for a null element or a value that is not an IWorksheetViewModel.
            return element?.GetValue(UIEventsHandlerProperty) as IWorksheetViewModel;
        }


        /// <summary>
        /// Hooks up only when the target is a FrameworkElement and the new value is a view model.
        /// Clearing the property to null leaves existing handlers attached.
        /// </summary>
        private static void OnUIEventsHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement element)
            {
                return;
            }

            if (e.NewValue is not IWorksheetViewModel viewModel)
            {
                return;
            }

            HookupBuiltinCommands(element);
            HookupMouseEvents(element, viewModel);

            // Handled comes from the view model's result, so input it declines keeps routing.
            element.TextInput +=
                (sender, args) => args.Handled = viewModel.HandleTextInput(args.Text);

            element.KeyDown +=
                (sender, args) => args.Handled = viewModel.HandleKeyDown(args);

            // These routed events are attached with AddHandler. The sender is the element itself,
            // cast to WorksheetControl, which gives null on any other element type.
            element.AddHandler(RegionBorder.RequestMoveAndResizeEvent,
                               new RegionBorder.RequestMoveAndResizeHandler((sender, eventArgs) => viewModel.OnRequestMoveAndResize(sender as WorksheetControl, eventArgs)));

            element.AddHandler(RichTextBase.CaretLeavesTextAreaEvent,
                               new CommonRoutedEvents.CaretLeavesTextRegionEventHandler((sender, eventArgs) => viewModel.HandleCaretLeavesTextArea(sender as WorksheetControl, eventArgs)));

            element.AddHandler(RichTextWithEmbeddedItem.TabOutOfTextEvent,
                               new CustomRoutedEventHandler<FocusNavigationDirection>((sender, eventArgs) => viewModel.HandleTabOutOfText(eventArgs)));

            element.AddHandler(Hyperlink.RequestNavigateEvent, new RequestNavigateEventHandler((sender, eventArgs) => viewModel.RequestNavigateHandler(sender as WorksheetControl, eventArgs)));

            element.AddHandler(CommonRoutedEvents.RequestRestoreInsertionPointEvent, new RoutedEventHandler((sender, eventArgs) => viewModel.OnRequestRestoreInsertionPoint(sender as WorksheetControl, eventArgs)));

            element.RequestBringIntoView +=
                (sender, args) =>
                {
                    // When the original source is inside an IHeaderFooter, the request is left
                    // unhandled for an outer element. Otherwise the view model decides.
                    if (LetParentHandleRequest(args.OriginalSource as DependencyObject) == false)
                        args.Handled = viewModel.HandleRequestBringIntoView(args.TargetObject, args.TargetRect);
                };
        }

        private static bool LetParentHandleRequest(DependencyObject originalSource)
        {
            // Checks the source itself and then its ancestors, so a header or footer element also
            // counts.
            return WpfUtils.TryFindAncestorIncludingSelf<IHeaderFooter>(originalSource) != null;
        }

        private static void HookupMouseEvents(UIElement element, IWorksheetViewModel viewModel)
        {
            element.PreviewMouseDown += 
                (sender, args) => PreviewMouseDownHandler(args, viewModel);

            element.PreviewMouseUp += 
                (sender, args) => args.Handled = viewModel.HandlePreviewMouseUp(args.OriginalSource);

            element.AddHandler(CommonRoutedEvents.BlockedPreviewMouseDownEvent,
                               new CustomRoutedEventHandler<MouseButtonEventArgs>((sender, args) => viewModel.HandleBlockedPreviewMouseButton(args.Parameter.OriginalSource)));

            // handledEventsToo lets the view model see presses already handled by others, and it
            // is passed the earlier Handled flag.
            element.AddHandler(UIElement.MouseDownEvent,
                               new MouseButtonEventHandler((sender, args) => args.Handled = viewModel.HandleMouseDown(args.OriginalSource, args.Handled)),
                               handledEventsToo : true);

            element.MouseUp +=
                (sender, args) => MouseUpHandler(args, viewModel);
        }

        private static void PreviewMouseDownHandler(MouseButtonEventArgs args, IWorksheetViewModel viewModel)
        {
            // This cast sits outside the try, so a non-IInputElement source throws here uncaught.
            IInputElement originalSource = (IInputElement)args.OriginalSource;
            Exception thrownException = null;

            try
            {
                var position = args.GetPosition(originalSource);
                // Example: a left press with ClickCount 2 is a double click, while ClickCount 3 is
                // not. A right press never counts as a double click.
                var doubleClick = args.ClickCount == 2 && args.ChangedButton != MouseButton.Right;
                var rightClick = args.ChangedButton == MouseButton.Right;

                args.Handled = viewModel.HandlePreviewMouseDown(originalSource, position, doubleClick, rightClick);
            }
            catch (Exception e)
            {
                // The exception is logged through FailAssertionDoNotThrow instead of being
                // rethrown. Keeping it lets the finally block raise the blocked-press event for
                // failures as well as for handled presses.
                thrownException = e;
                e.FailAssertionDoNotThrow();
            }
            finally
            {
                // Beware that the following code can throw an exception ("No more ItemsControls available..."),
                // if we don't properly list the element(s) with the RegionBox attached property that were just clicked.
                // Try to avoid that.
                if (args.Handled || thrownException != null)
                    originalSource.RaiseEvent(new CustomRoutedEventArgs<MouseButtonEventArgs>(CommonRoutedEvents.BlockedPreviewMouseDownEvent,
                                                                                              args));
            }
        }

        private static void MouseUpHandler(MouseButtonEventArgs args, IWorksheetViewModel viewModel)
        {
            IInputElement originalSource = (IInputElement)args.OriginalSource;
            var thePosition = args.GetPosition(originalSource);
            // Only the right button is flagged. Every other button reaches the view model as a
            // non-right release.
            bool rightButton = args.ChangedButton == MouseButton.Right;
            args.Handled = viewModel.HandleMouseUp(originalSource, thePosition, rightButton);
        }

        static void HookupBuiltinCommands(UIElement element)
        {
            // The preemptive bindings use the preview can-execute checks from UndoRedoHelper. The
            // ordinary bindings below reuse the same executed handlers with their own checks.
            element.AddPreemptiveCommandBinding(ApplicationCommands.Undo, HandleUndoCommand, CanExecuteUndoCommandPreview);
            element.AddPreemptiveCommandBinding(ApplicationCommands.Redo, HandleRedoCommand, CanExecuteRedoCommandPreview);

            element.CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, HandleUndoCommand, CanExecuteUndoCommand));
            element.CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo, HandleRedoCommand, CanExecuteRedoCommand));
        }
    }
}
