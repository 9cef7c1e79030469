/*
 * Applies functionality-limitation behavior to a ribbon ButtonDropDown that has no command, using
 * the FunctionalityKey set on the behavior. On load it asks FunctionalityServiceWrapper for a
 * behavior key, caches it in _uiElementBehaviorKey, and pushes it to the element together with an
 * updated image and tooltip. It then subscribes to license-type changes and to the button's
 * preview open or click. A license change recomputes the key and reapplies it only when it differs
 * from the cached one, while the preview handler reads the cached key to block a locked button. An
 * AssociatedObject that is not a ButtonDropDown gets no key, image, tooltip or subscriptions.
 */
using DevComponents.WpfRibbon;
using Valbeza;
using Valbeza.Controls;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;
using System;
using System.Windows;
using static Valbeza.DebugTools;

namespace Spirit.Behaviors
{
    public class UIFunctionalityWithoutCommandAttachedBehavior : BaseUIFunctionalityAttachedBehavior
    {
        #region Dependancy Properties

        public static DependencyProperty FunctionalityKeyProperty = DependencyProperty.Register(nameof(FunctionalityKey),
                                                                                          typeof(EnumFunctionalityKey),
                                                                                          typeof(UIFunctionalityWithoutCommandAttachedBehavior),
                                                                                          new FrameworkPropertyMetadata(default(EnumFunctionalityKey)));
        #endregion

        public EnumFunctionalityKey FunctionalityKey
        {
            get { return (EnumFunctionalityKey)GetValue(FunctionalityKeyProperty); }
            set { SetValue(FunctionalityKeyProperty, value); }
        }

        /// <summary>
        /// Cached behavior key, written in OnLoaded and SetAndUpdateElementBehavior and read by
        /// both event handlers, so every path that changes the element's key must also update this
        /// field.
        /// </summary>
        private EnumFunctionalityBehaviorKey _uiElementBehaviorKey;

        #region Overrides

        protected override void OnLoaded()
        {
            base.OnLoaded();

            if (AssociatedObject is ButtonDropDown buttonDropDown)
            {
                // This only asserts; the lookup below still runs with whatever value
                // FunctionalityKey holds, including the enum default.
                DevAssert(FunctionalityKey != default, "Functionality key was not set (or set as GlobalCategory) for UI element with no command.");
                _uiElementBehaviorKey = FunctionalityServiceWrapper.Instance.GetFunctionalityBehaviorKey(FunctionalityKey);
                
                //Setting the UIElement behavior key:
                SetUIFunctionalityBehaviorKey(AssociatedObject, _uiElementBehaviorKey);

                UpdateUIElementImageForButtonDropDown(buttonDropDown.Image, buttonDropDown.ImageSmall, buttonDropDown.Header, _uiElementBehaviorKey);
                UpdateUIToolTip(buttonDropDown, _uiElementBehaviorKey);

                // Register to license changed event.
                FunctionalityServiceWrapper.Instance.FunctionalityServiceLicenseTypeChanged += OnFunctionalityServicePropertyChanged;
                
                //Subscribe to click or open events in order to handle lockout (when the button is locked):
                if (buttonDropDown.Role == eButtonRole.DropDown)
                {
                    // Drop-down buttons are intercepted before their popup opens; other roles are
                    // intercepted at click time. The assertion expects those to be neither
                    // checkable nor part of an option group.
                    buttonDropDown.PreviewOpenPopup += ButtonDropDownOnPreviewOpen;
                }
                else
                {
                    DevAssert(buttonDropDown.IsCheckable == false && buttonDropDown.OptionGroup.IsNullOrEmpty());
                    buttonDropDown.PreviewClick += ButtonDropDownOnPreviewOpen;
                }
            }
        }

        #endregion

        #region Event Handlers

        //Update behavior when functionality service changes:
        private void OnFunctionalityServicePropertyChanged(object sender, EventArgs eventArgs)
        {
            // The key is re-read from the service on every license change, and the element is only
            // updated when the new key differs from the cached one.
            var functionalityBehaviorKey = FunctionalityServiceWrapper.Instance.GetFunctionalityBehaviorKey(FunctionalityKey);
            
            //Setting the UIElement behavior key and updating behavior:
            if (functionalityBehaviorKey != _uiElementBehaviorKey)
            {
                SetAndUpdateElementBehavior(functionalityBehaviorKey);
            }
        }
        private void SetAndUpdateElementBehavior(EnumFunctionalityBehaviorKey functionalityBehaviorKey)
        {
                // The cache is updated even if AssociatedObject is not a ButtonDropDown, so
                // ButtonDropDownOnPreviewOpen always compares against the latest key.
                _uiElementBehaviorKey = functionalityBehaviorKey;

                //Setting the UIElement behavior key and updating behavior:
                if (AssociatedObject is ButtonDropDown buttonDropDown)
                {
                    SetUIFunctionalityBehaviorKey(buttonDropDown, _uiElementBehaviorKey);

                    UpdateUIElementImageForButtonDropDown(buttonDropDown.Image, buttonDropDown.ImageSmall, buttonDropDown.Header, _uiElementBehaviorKey);
                    UpdateUIToolTip(buttonDropDown, _uiElementBehaviorKey);
                }
        }

        //Handle locking behavior for ribbon button drop down, on preview open event (when clicked or opened):
        private void ButtonDropDownOnPreviewOpen(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the popup or click from going through, and the about
            // box receives the element and its key. Any other behavior key lets the event proceed
            // unchanged.
            if (_uiElementBehaviorKey == EnumFunctionalityBehaviorKey.DisabledWithPopup)
            {
                e.Handled = true;
                AppCommands.DisplayFreemiumAboutBox.Execute(new DisplayFreemiumAboutBoxCommandParameter(AssociatedObject, FunctionalityKey), null);
            }
        }
        #endregion
    }
}
