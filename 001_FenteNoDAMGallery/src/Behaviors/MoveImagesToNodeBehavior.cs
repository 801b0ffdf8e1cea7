using Common.MVVM.Helper;
using Common.UI.DragDrop;
using Microsoft.Xaml.Behaviors;
using Prism.Commands;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Gallery.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenteNo.DAM.Gallery.Behaviors;

/// <summary>
/// Provides a behavior that enables dragging of images within the gallery and handles drop operations, including
/// support for external file opening.
/// </summary>
/// <remarks>Attach this behavior to enable custom drag-and-drop interactions for images in a gallery view. The
/// behavior supports both internal image dragging (where dragged images are exchanged within the gallery) and external
/// file dragging (where files from outside the application can be opened via a command). Consumers can control whether
/// a particular element allows drag operations by setting the <see cref="AllowDragByThisElement"/> property. When
/// dropping external files, the <see cref="OpenDraggedImagesCommand"/> is executed to handle the file paths.</remarks>
public class MoveImagesToNodeBehavior : Behavior<FrameworkElement>
{
    /// <summary>
    /// A private, static collection of image models that are currently selected by the user for an operation
    /// such as dragging and dropping.
    /// </summary>
    private static IEnumerable<IDAMImageModel>? _selectedImageModels;

    /// <summary>
    /// Identifies the <see cref="AllowDragByThisElement"/> attached property.
    /// </summary>
    public static readonly DependencyProperty AllowDragByThisElementProperty =
        DependencyProperty.RegisterAttached("AllowDragByThisElement", typeof(bool), typeof(MoveImagesToNodeBehavior), new PropertyMetadata(false, new PropertyChangedCallback(AllowDragByThisElementPropertyChanged)));

    /// <summary>
    /// Identifies the <see cref="ImagesListToDrop"/> attached property.
    /// </summary>
    public static readonly DependencyProperty ImagesListToDropProperty =
        DependencyProperty.RegisterAttached("ImagesListToDrop", typeof(IEnumerable<IDAMImageModel>), typeof(MoveImagesToNodeBehavior),
            new PropertyMetadata(new List<IDAMImageModel>(), OnImagesListToDropPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="OpenDraggedImagesCommand"/> attached property.
    /// </summary>
    public static readonly DependencyProperty OpenDraggedImagesCommandProperty =
        DependencyProperty.RegisterAttached("OpenDraggedImagesCommand", typeof(DelegateCommand<List<string>>), typeof(MoveImagesToNodeBehavior));

    /// <summary>
    /// Gets or sets a value indicating whether the associated element allows drag operations to originate from this
    /// element.
    /// </summary>
    /// <remarks>Set this property to <see langword="true"/> to enable drag candidate behavior for the
    /// associated element, or <see langword="false"/> to disable it. This property is typically used to control which
    /// elements can initiate drag-and-drop actions in a user interface.</remarks>
    public bool AllowDragByThisElement
    {
        get { return (bool)GetValue(AllowDragByThisElementProperty); }
        set { SetValue(AllowDragByThisElementProperty, value); }
    }

    /// <summary>
    /// Gets or sets the command that opens external dragged images.
    /// </summary>
    public DelegateCommand<List<string>> OpenDraggedImagesCommand
    {
        get { return (DelegateCommand<List<string>>)GetValue(OpenDraggedImagesCommandProperty); }
        set { SetValue(OpenDraggedImagesCommandProperty, value); }
    }

    /// <summary>
    /// Gets or sets the image models that are carried along when a drag starts.
    /// </summary>
    public IEnumerable<IDAMImageModel>? ImagesListToDrop
    {
        get { return (IEnumerable<IDAMImageModel>)GetValue(ImagesListToDropProperty); }
        set { SetValue(ImagesListToDropProperty, value); }
    }

    /// <summary>
    /// Called when the behavior is attached to an object
    /// </summary>
    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.Drop += OnDrop;
    }

    /// <summary>
    /// Setting AllowDragByThisElement to true creates the behavior on the element if none is
    /// attached and hooks MouseMove to start drags. Setting it to false removes the behavior and
    /// unhooks MouseMove.
    /// </summary>
    private static void AllowDragByThisElementPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        if (sender is not UIElement element)
        {
            return;
        }

        var behaviors = Interaction.GetBehaviors(element);
        var behavior = behaviors.FirstOrDefault(static b => b is MoveImagesToNodeBehavior) as MoveImagesToNodeBehavior;

        // Removing the handler only happens when a behavior was found, so false on an element
        // without one leaves any MouseMove subscription in place.
        if (args.NewValue is bool isDisabling && isDisabling is false && behavior is not null)
        {
            behaviors.Remove(behavior);
            element.MouseMove -= DraggingElementPreviewMouseMove;
        }
        else if (args.NewValue is bool isEnabling && isEnabling)
        {
            if (behavior is null)
            {
                behaviors.Add(new MoveImagesToNodeBehavior());
            }

            // Setting true repeatedly subscribes MouseMove again each time, and the drag then
            // starts once per subscription.
            element.MouseMove += DraggingElementPreviewMouseMove;
        }
    }

    /// <summary>
    /// The list is held in a static field, so every instance and every element share the most
    /// recently set selection.
    /// </summary>
    private static void OnImagesListToDropPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        _selectedImageModels = args.NewValue as IEnumerable<IDAMImageModel>;
    }

    /// <summary>
    /// Called when Images are being dragged.
    /// </summary>
    private static void DraggingElementPreviewMouseMove(object sender, MouseEventArgs? e)
    {
        if (e is not null && e.LeftButton == MouseButtonState.Pressed && sender is UIElement element)
        {
            var behaviors = Interaction.GetBehaviors(element);
            // MouseMove only starts a drag while this behavior is still attached to the element.
            if (behaviors?.FirstOrDefault(static b => b is MoveImagesToNodeBehavior) is MoveImagesToNodeBehavior)
            {
                BeginDrag(e);
            }
        }
    }

    private static void BeginDrag(MouseEventArgs? e)
    {
        // Nothing is dragged while the button is up or the shared selection is null or empty.
        if (e?.LeftButton != MouseButtonState.Pressed || _selectedImageModels is null || !_selectedImageModels.Any())
        {
            return;
        }

        // Pressing on a Rectangle does not start a drag.
        if (e.OriginalSource is Rectangle)
        {
            return;
        }

        if (e.OriginalSource is not Visual visual)
        {
            return;
        }

        var parent = visual.FindParent<ContentPresenter>();
        if (parent is null)
        {
            return;
        }

        // When the pressed item is a gallery image, the drag starts only if that image is in the
        // selection, so pressing an unselected item never carries the selection along. Other data
        // contexts are not checked.
        if (parent.DataContext is GalleryImageViewModel imageViewModel
            && _selectedImageModels.Contains(imageViewModel.Model.DamModel) is false)
        {
            return;
        }

        var window = parent.FindParent<Window>();
        if (window is null)
        {
            return;
        }

        // The payload is keyed by the IEnumerable<IDAMImageModel> type, so drop targets must
        // request that same type to read it.
        var dataObject = new DataObject(typeof(IEnumerable<IDAMImageModel>), _selectedImageModels);
        DragDropHelper.BeginDragDrop(parent, dataObject);
    }

    /// <summary>
    /// Called when external files are dropped on the associated element.
    /// This works for dragging files from the explorer or another application.
    /// </summary>
    private void OnDrop(object sender, DragEventArgs e)
    {
        // Data without a FileDrop format yields null and is ignored, which means internal image
        // drags never open files.
        var files = (string[])e.Data.GetData(DataFormats.FileDrop);
        if (files is not null)
        {
            TryOpenExternalFiles(files);
        }
    }

    private void TryOpenExternalFiles(string[] files)
    {
        OpenDraggedImagesCommand?.Execute(files.ToList());
    }
}
