using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using JetBrains.Annotations;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Undo;

namespace Valbeza.Controls.Text
{
  public partial class Paragraph : CustomSplitRichTextWithEmbeddedItem, IParagraphControl
  {
    #region Properties

    private Size PageSize
    {
      get { return Valbeza.Controls.Core.WorksheetPropertiesManager.GetWorksheetProperties<Paragraph>(this).PageSizeValue; }
    }

    private Thickness PageMargin
    {
      get { return Valbeza.Controls.Core.WorksheetPropertiesManager.GetWorksheetProperties<Paragraph>(this).PageMargin; }
    }

    private double _innerWidth;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public double InnerWidth
    {
      get
      {
        // A zero width lazily falls back to MinWidth. That substitution raises no change
        // notification, and a real width of exactly zero can never be stored.
        if (_innerWidth == 0)
        {
          _innerWidth = MinWidth;
        }
        return _innerWidth;
      }
      set
      {
        if (_innerWidth != value)
        {
          _innerWidth = value;
          FirePropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("InnerWidth"));
        }
      }
    }
    #endregion

    #region CanvasLeft coercion

    private static readonly Type _typeOfThis = typeof(Paragraph);

    public static readonly DependencyProperty CanvasLeftProperty;

    private static object CoerceCanvasLeft(DependencyObject d, object basevalue)
    {

      DebugTools.DevAssert(basevalue is double, null);


      
      double left = (double) basevalue;


      // No matter what, the Paragraph will be the width of the page's inner
      // area, so the CanvasLeft should be 0 obviously.
      if (!left.Equals(0))
      {
        left = 0;
      }

      return left;
    }

    private static void CanvasLeftChanged(DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
    }
    #endregion

    #region Constructors

    /// <summary>
    /// the static constructor has to be registered to the controls properties that need coercion and
    /// callbacks. specify them in the constructor and register event handler functions here.
    /// </summary>
    static Paragraph()
    {
      // Informs Valbeza.Controls.Core.WorksheetPropertiesManager that changes to this type of control will be reported
      WorksheetPropertiesManager.RegisterToWorksheetPropertyNotifications(_typeOfThis);

      

      // Callback for CanvasLeft property will make it always be 0, see comments at CoerceCanvasLeft()
      Canvas.LeftProperty.OverrideMetadata(typeof(Paragraph),
        new FrameworkPropertyMetadata(CanvasLeftChanged, CoerceCanvasLeft));

    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public Paragraph()
    {
      InitializeComponent();
    }

    #endregion

    #region Undo helpers

    /// <summary>
    /// Text changed handler with the expanding feature.
    /// </summary>
    /// <param name="args"></param>
    protected override IUndoableCommand CreateTextChangedCommand(TextChangedEventArgs args)
    {
      // We have to turn OFF
      // the size changed handler because setting focus
      // on the control could cause this event to fire.
      // It would be better to have the user click on
      // the control like all other user controls.
      bool oldProhibit = false;
      Action resetSizeChangedHandler = () =>
      {
        // The current flag is captured when the command runs, not when it is created, so an undo
        // or redo sees the state at that moment.
        oldProhibit = AttachedProperties.GetProhibitSizeChangedEventHandler(this);

        // If its already prohibited, no need to prohibit it.
        if (!oldProhibit)
        {
          AttachedProperties.SetProhibitSizeChangedEventHandler(this, true);
        }
      };

      // Turn it ON since the update has happened.
      Action restoreSizeChangedHandler =
        () =>
          {
            // Layout is forced while the size handler is still prohibited, so resizes caused by
            // the text change do not reach it. The flag is cleared only if it was off before, so a
            // prohibition set by an outer caller stays in place.
            UpdateLayout();
            if (!oldProhibit)
            {
              AttachedProperties.ClearProhibitSizeChangedEventHandler(this);
            }
          };

      var textChangedCmd = base.CreateTextChangedCommand(args);

      return new UndoableCommand("Paragraph Text changed",
        () => true,
        () =>
          {
            // Order matters in both directions: prohibit first, apply the text change, let the
            // split logic react, then lay out and restore the flag.
            resetSizeChangedHandler();
            textChangedCmd.Undo();
            FireSplitItemIfNeeded();
            restoreSizeChangedHandler();
          },
        () =>
          {
            resetSizeChangedHandler();
            textChangedCmd.Redo();
            FireSplitItemIfNeeded();
            restoreSizeChangedHandler();
          }
        );
    }
    #endregion

    #region Serialization

    /// <summary>
    /// Names are compared by DependencyProperty.Name only, so any property with one of these names
    /// is skipped whatever type declares it.
    /// </summary>
    private static readonly string[] _propertiesNotToSerialize =
      {
        "Children", // Paragraph is not serialized as a composite object, but as one object with one region
        "Name",
        "Template",
        "Clip"
      };

    /// <summary>
    /// Function that allows element implementations to disallow property serialization
    /// </summary>
    /// <param name="dp"></param>
    /// <returns></returns>
    protected override bool ShouldSerializeProperty(DependencyProperty dp)
    {
      if (_propertiesNotToSerialize.Contains(dp.Name))
      {
        Debug.WriteLine(string.Format("Dependency property {0} not to be serialized", dp.Name));
        return false;
      }
      else
      {
        return base.ShouldSerializeProperty(dp);
      }
    }
    #endregion

    #region OnWorksheetPropertiesChanged()

    public override void OnWorksheetPropertiesChanged(string[] propertyNames, IWorksheetProperties oldProperties, IWorksheetProperties newProperties)
    {
      base.OnWorksheetPropertiesChanged(propertyNames, oldProperties, newProperties);

      if (propertyNames.Contains("PageSizeValue") || propertyNames.Contains("PageMargin"))
      {
        // The width tracks the page content area and is recomputed only when page size or margin
        // change. Other worksheet property changes leave it alone.
        InnerWidth = Valbeza.Controls.Core.WorksheetPageLayout.ContentAreaSize(PageSize, PageMargin).Width;
      }
    }
    #endregion

    #region OnRenderSizeChanged()

    /// <summary>
    /// Called when the render size changes on this control.
    /// </summary>
    /// <param name="sizeInfo"></param>
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
      base.OnRenderSizeChanged(sizeInfo);
      LogSizeChange(sizeInfo);
    }

    /// <summary>
    /// Handy for debugging only.
    /// </summary>
    /// <param name="sizeInfo"></param>
    [Conditional("DEBUG")]
    private void LogSizeChange(SizeChangedInfo sizeInfo)
    {
    }
    #endregion


    #region GetRegionPersistentData

    protected override textType DoGetRegionPersistentDataInternal([NotNull] IS11NProvider s11NProvider)
    {
      var returnValue = base.DoGetRegionPersistentDataInternal(s11NProvider);
      // The flag marks the saved region as a text block, so on load it is read back as a paragraph
      // rather than a plain text region.
      returnValue.istextblock = true;

      return returnValue;
    }

    #endregion

    /// <summary>
    /// In very rare cicumstances, this property should be set true if loading
    /// the size changed handler is premature.
    /// </summary>
    public bool NotHookupSizeChangedHandlerUntilLoaded { get; set; }


    /// <summary>
    /// The event starts with an empty handler so firing it with no subscribers never throws on
    /// null.
    /// </summary>
    public event Action HookupSizeChangedHandler = () => { };

    public void FireHookupSizeChangedHandler()
    {
      HookupSizeChangedHandler();
    }

    public override double VerticalAlignmentOffset
    {
      // The paragraph always spans the page width from the left edge, so it applies no vertical
      // alignment offset.
      get { return 0; }
    }

    /// <summary>
    /// Clones the Paragraph.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      return CloneParagraph();
    }

    /// <summary>
    /// Performs a recursive clone of the Paragraph.
    /// </summary>
    /// <returns></returns>
    public Paragraph CloneParagraph()
    {
      var cloned = new Paragraph();
      // No link recipient is passed and math is not moved into new regions, so the copy carries
      // content only, and its width and worksheet-driven state come from its own properties.
      cloned.CloneContent(source: this, recipientOfLinkContent: null, useNewMathRegionForMath: false);

      return cloned;
    }

    FlowDocument IRichTextBase.Document
    {
      get { return base.Document; }
      set { base.Document = value; }
    }
  }
}
