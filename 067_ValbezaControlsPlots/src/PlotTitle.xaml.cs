/*
 * A WPF plot title control that puts an editable rich-text title into PART_TitleHost, builds a
 * model and view model around it, and uses the view model as its DataContext. Its size follows the
 * text element: each size change pins the control's width and minimum width to the text's new
 * width, and its minimum height to the text's height. Y-axis titles allow rotation: while the text
 * has focus the title lies horizontal, and when focus leaves, the orientation stored in the view
 * model is restored. Leaving focus with blank text hides the title, resets its text and frees the
 * fixed width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.PlotCommands;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.Controls.Text;
using static Valbeza.DebugTools;

namespace Valbeza.Controls.Plots
{
    using Action = System.Action;

    /// <summary>
    /// Interaction logic for PlotTitle.xaml
    /// </summary>
    public partial class PlotTitle : PlotItem
    {
        /// <summary>
        /// The metadata default is Plot, but the constructor always overwrites it with the type it
        /// is given.
        /// </summary>
        public static readonly DependencyProperty TitleTypeProperty = DependencyProperty
            .Register(nameof(TitleType), typeof(PlotTitleType), typeof(PlotTitle), 
                new FrameworkPropertyMetadata(PlotTitleType.Plot));

        /// <summary>
        /// Set only when a rotatable Y-axis title gains focus, and cleared when it loses focus, so
        /// orientation is restored only after a matching start.
        /// </summary>
        private bool _isEditingYAxisTitle;

        public PlotTitleViewModel ViewModel { get; private set; }

        public bool IsRotationAllowed { get; private set; }

        public RichTextTitle Title { get; private set; }

        public PlotTitleType TitleType
        {
            get => (PlotTitleType) GetValue(TitleTypeProperty);
            set => SetValue(TitleTypeProperty, value);
        }
        
        /// <summary>
        /// Order matters here. PART_TitleHost exists only after InitializeComponent, and Title must
        /// be set before InitializeYAxisOrientationSupport hooks its toggle request. Size events
        /// are wired before ViewModel exists, which is why TitleSizeChanged checks for null.
        /// </summary>
        public PlotTitle(PlotTitleType type)
        {
            InitializeComponent();

            TitleType = type;
            string defaultTitle = GetDefaultTitleText(type);
            
            Title = new RichTextTitle(defaultTitle)
            {
                BorderThickness = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            
            PART_TitleHost.Content = Title;

            RegisterToEvents(Title);

            var model = new PlotTitleModel()
            {
                TitleType = TitleType,
                Title = Title
            };

            // Only Y-axis titles get rotation support and a model marked vertical. No transform is
            // applied here.
            if (TitleType == PlotTitleType.YAxis)
            {
                InitializeYAxisOrientationSupport();
                model.IsVertical = true;
            }

            ViewModel = new PlotTitleViewModel(model);
            DataContext = ViewModel;
        }

        private static string GetDefaultTitleText(PlotTitleType type)
        {
            switch (type)
            {
                case PlotTitleType.Plot:
                    return "Plot Title";
                case PlotTitleType.XAxis:
                    return "X-axis Title";
                case PlotTitleType.YAxis:
                    return "Y-axis Title";
                default:
                    // Any other enum value yields an empty default title.
                    return string.Empty;
            }
        }

        void RegisterToEvents(RichTextTitle title)
        {
            if (title is { } titleFramework)
            {
                titleFramework.SizeChanged += TitleSizeChanged;
                titleFramework.LostFocus += OnElementOnLostFocus;
                titleFramework.GotFocus += OnElementOnGotFocus;
            }
        }

        void TitleSizeChanged(object sender, SizeChangedEventArgs e)
        {            
            // Only Hidden is skipped; a Collapsed control still runs this code.
            if (this.ViewModel == null || this.Visibility == Visibility.Hidden)
                return;
          
            // Example: if the text grows to 180 by 24, Width and MinWidth become 180 and MinHeight
            // becomes 24.
            SetWidthFromContent(e.NewSize.Width);

            //Update MinHeight so height of the title does not change with text editing.
            MinHeight = e.NewSize.Height;
            this.InvalidateMeasure();
        }

        private void SetWidthFromContent(double newWidth)
        {
            //Fix the width to avoid visual flaws with layout
            Width = newWidth;
            MinWidth = newWidth;
        }

        private void ResetWidthConstraints()
        {
            // A NaN width returns the control to automatic sizing, which undoes
            // SetWidthFromContent.
            Width = double.NaN;
            MinWidth = 0;
        }



        void OnElementOnGotFocus(object sender, RoutedEventArgs e)
        {
            HandleEditingStarted();
        }

        void OnElementOnLostFocus(object sender, RoutedEventArgs e)
        {
            // Orientation is restored before the empty check, so a hidden Y-axis title keeps its
            // stored orientation.
            HandleEditingEnded();
            HideTitleIfEmpty();
        }

        void HandleEditingStarted()
        {
            // This does nothing for plot and X-axis titles, which never enable rotation.
            if (TitleType != PlotTitleType.YAxis || !IsRotationAllowed)
                return;

            _isEditingYAxisTitle = true;

            // Ensure horizontal orientation while editing
            if (ViewModel?.IsVertical == true)
            {
                ApplyTemporaryOrientation(false);
            }
        }

        void HandleEditingEnded()
        {
            if (TitleType != PlotTitleType.YAxis || !IsRotationAllowed)
                return;

            if (!_isEditingYAxisTitle)
                return;

            _isEditingYAxisTitle = false;

            bool isVertical = ViewModel?.IsVertical == true;

            // Restore the orientation held by the view model
            ApplyTemporaryOrientation(isVertical);
        }


        void ApplyTemporaryOrientation(bool isVertical)
        {
            // WPF turns positive angles clockwise, so 270 degrees makes the text read bottom to
            // top. Identity removes any rotation.
            LayoutTransform = isVertical
                ? new RotateTransform(270)
                : Transform.Identity;
        }

        void HideTitleIfEmpty()
        {
            if (ViewModel == null || Title == null)
                return;

            // Text that is only whitespace counts as empty.
            if (!string.IsNullOrWhiteSpace(Title.GetText()))
                return;

            // Just hide, never delete
            if (ViewModel.ShowTitle)
            {
                // If the title is already hidden, nothing here runs.
                ViewModel.ShowTitle = false;
                Title.ResetText();
                ResetWidthConstraints();
            }
        }
        
        void InitializeYAxisOrientationSupport()
        {
            IsRotationAllowed = true;

            if (Title != null)
            {
                Title.ToggleOrientationRequest = ToggleOrientation;
            }
        }

        public void ToggleOrientation()
        {
            // Only Y-axis titles set IsRotationAllowed, and they hook this method to the title's
            // toggle request.
            DevAssert(IsRotationAllowed,
                "ToggleOrientation was called on a non-rotatable title.");

            new ToggleAxisTitleOrientationCommand(this).Execute();
        }
    }
}
