/*
 * Provides the editable (or printable) surface of one worksheet page, built on the whiteboard
 * control with a PageBodyViewModel behind it. The constructor picks what to display, copies
 * math-format and labeled-id settings onto it, and subscribes to the item collection. That
 * subscription keeps the canvas's Zombies collection in step with the zombie items among the
 * whiteboard items. Later changes to the labeled-id format or math format are forwarded to the
 * displayed content in the same way. Keyboard bindings map page, line, arrow and Enter keys to the
 * standard editing commands.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
  public class WorksheetPageBody : WhiteboardControl, IWorksheetPageBody, IHasRegionsWithConverterAnnotations
  {
    public static readonly DependencyProperty WaterMarkProperty =
      DependencyProperty.Register(nameof(WaterMark), typeof(Brush), typeof(WorksheetPageBody),
        new PropertyMetadata(Brushes.Transparent));

    /// <summary>
    /// Inherits down the element tree; HandleLabelIdChanged pushes each new value onto Content.
    /// </summary>
    public static readonly DependencyProperty LabeledIdFormatProperty =
      AttachedProperties.LabeledIdFormatProperty.AddOwner(typeof(WorksheetPageBody),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, HandleLabelIdChanged));

    /// <summary>
    /// Created even when printing, because Zombies always reads from this canvas, whichever content
    /// is displayed.
    /// </summary>
    readonly PageBodyCanvas _canvas;

    public WorksheetPageBody(Size? gridCellSize, bool isPrinting) : base(new PageBodyViewModel(gridCellSize))
    {
      _canvas = new PageBodyCanvas();
      // When printing, a plain WhiteboardCanvas over the same view model is displayed in place of
      // the page-body canvas.
      if (isPrinting)
      {
        Content = new WhiteboardCanvas(DataContext as IWhiteboardViewModel);
      }
      else
      {
        Content = _canvas;
      }

      // Copies this control's current math-format settings onto the new content, so both start
      // with the same settings.
      var canvasFormatController = new MathFormatDobjController(Content as DependencyObject);
      var formatController = new MathFormatDobjController(this);
      canvasFormatController.SetPropertiesFrom(formatController);
      ((DependencyObject)Content).SetValue(LabeledIdFormatProperty, GetValue(LabeledIdFormatProperty));
      ViewModel.WhiteboardItems.RangeChanged += HandleItemsCollectionChanged;
      SetupInputGestures();
    }

    /// <summary>
    /// Mirrors the zombie items among the whiteboard items into Zombies; other item types are
    /// ignored. Move is not handled, as it does not change which items are present.
    /// </summary>
    void HandleItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      switch (args.Action)
      {
        case NotifyCollectionChangedAction.Add:
          Zombies.AddRange(args.NewItems.OfType<IWhiteboardItemZombie>());
          break;

        case NotifyCollectionChangedAction.Remove:
          Zombies.RemoveRange(args.OldItems.OfType<IWhiteboardItemZombie>());
          break;

        case NotifyCollectionChangedAction.Replace:
          Zombies.RemoveRange(args.OldItems.OfType<IWhiteboardItemZombie>());
          Zombies.AddRange(args.NewItems.OfType<IWhiteboardItemZombie>());
          break;

        // A reset gives no item lists, so Zombies is rebuilt from the whole current collection.
        case NotifyCollectionChangedAction.Reset:
          Zombies.Clear();
          Zombies.AddRange(WhiteboardItems.OfType<IWhiteboardItemZombie>());
          break;
      }
    }
    void SetupInputGestures()
    {
      InputBindings.Add(new KeyBinding(EditingCommands.MoveDownByPage, Gestures.PageDown));
      InputBindings.Add(new KeyBinding(EditingCommands.MoveUpByPage, Gestures.PageUp));
      InputBindings.Add(new KeyBinding(EditingCommands.MoveDownByLine, Gestures.DownArrow));
      InputBindings.Add(new KeyBinding(EditingCommands.MoveUpByLine, Gestures.UpArrow));
      InputBindings.Add(new KeyBinding(EditingCommands.MoveLeftByCharacter, Gestures.LeftArrow));
      InputBindings.Add(new KeyBinding(EditingCommands.MoveRightByCharacter, Gestures.RightArrow));
      InputBindings.Add(new KeyBinding(EditingCommands.EnterParagraphBreak, Gestures.Enter));
    }

    public double GetItemHeight(IWhiteboardItem item)
    {
      return ViewModel.GetItemDesiredSize(item).Height;
    }

    #region Properties

    public Brush WaterMark
    {
      get => (Brush)GetValue(WaterMarkProperty);
      set => SetValue(WaterMarkProperty, value);
    }

    public IObservableRangeCollection<IWhiteboardItemZombie> Zombies => _canvas.Zombies;

    public event PropertyChangedEventHandler PropertyChanged;

    public void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e)
    {
      ((DependencyObject)Content).SetValue(e.Property, e.NewValue);
    }

    static void HandleLabelIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is WorksheetPageBody pageBody)
      {
        ((DependencyObject)pageBody.Content).SetValue(e.Property, e.NewValue);
      }
    }
    Geometry IWorksheetPageBody.Clip
    {
      get => Clip;
      set => Clip = value;
    }

    /// <summary>
    /// True only when the page's PageBody is this very instance; null gives false.
    /// </summary>
    public bool IsAssociatedWithPage(IWorksheetPage worksheetPage)
    {
      if (worksheetPage == null)
      {
        return false;
      }
      return ReferenceEquals(worksheetPage.PageBody, this);
    }
    #endregion
  }
}
