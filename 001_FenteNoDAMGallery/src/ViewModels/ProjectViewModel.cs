/*
 * Represents one project as a bindable tile with its name, its image count, a humanized "edited"
 * time taken from the project file's last write time, and up to five preview thumbnails loaded
 * from a ProjectPreviews folder beside the project file. Opening a project goes through the
 * navigation manager with the project path. Renaming is a handshake with the view: RenameAsync
 * turns on IsNameEditing and waits on a TaskCompletionSource, which NameChangedCommand completes
 * with the new text or cancels, and then editing is turned off. Callers refresh the count and info
 * text through UpdateProject and the thumbnails through UpdatePreviews.
 */
using Common.Core.Images.Bitmap;
using Common.Core.Models.Image;
using Common.Infrastructure;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI;
using Humanizer;
using Prism.Commands;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Projects;
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Common.Infrastructure.Images;

namespace FenteNo.DAM.Gallery.ViewModels
{
    public class ProjectViewModel : ObservableItem
    {
        /// <summary>
        /// Number of preview slots: each rebuild of Previews has this length, and unused slots are
        /// left null.
        /// </summary>
        private const int _previewsNumber = 5;

        private readonly Project _project;
        private readonly NavigationProjectsManager _navigationProjectsManager;
        private readonly string _editedText = "Edited".Translate();
        
        private bool _isSelected;
        private bool _isMouseOver;
        private string _name;
        private bool _isNameEditing;

        private DelegateCommand<EditableTextChangedEventArgs> _nameChangedCommand;
        private DelegateCommand<bool?> _mouseOverCommand;
        /// <summary>
        /// Pending rename request; it is replaced on each GetNewNameAsync call and is either
        /// completed with a trimmed name or cancelled.
        /// </summary>
        private TaskCompletionSource<string> _renameTaskCompletionSource;

        public string ProjectPath => _project.FullPath;
        /// <summary>
        /// Computed on every read, so the bound relative text changes only when UpdateProject
        /// raises PropertyChanged for it.
        /// </summary>
        public virtual string InfoText => $"{_editedText} {GetLocalizedLastEditDate()}";
        /// <summary>
        /// Read from the file system on every access rather than cached; virtual so derived view
        /// models can replace it.
        /// </summary>
        public virtual DateTime LastEditDate => File.GetLastWriteTime(ProjectPath);
        public string LastEditDateFormatted => LastEditDate.ToString(CultureInfo.CurrentCulture);
        public IImageControl[] Previews { get; private set; } = new IImageControl[_previewsNumber];
        public double PreviewWidth { get; set; }
        public double PreviewHeight { get; set; }
        public int ImageCount => _project.ImageCount;
        public bool IsMouseOver { get => _isMouseOver; set => SetProperty(ref _isMouseOver, value); }
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public bool IsNameEditing { get => _isNameEditing; set => SetProperty(ref _isNameEditing, value); }

        public ICommand NameChangedCommand => _nameChangedCommand
            ?? (_nameChangedCommand = new DelegateCommand<EditableTextChangedEventArgs>(NameChangedCommandExecute));

        public ICommand MouseOverCommand => _mouseOverCommand
            ?? (_mouseOverCommand = new DelegateCommand<bool?>(MouseOverCommandExecute));

        /// <summary>
        /// UpdatePreviews below reads ImageCount and ProjectPath from _project, so the project
        /// passed in must be non-null here.
        /// </summary>
        public ProjectViewModel(Project project,NavigationProjectsManager navigationProjectsManager)
        {
            Name = project?.Name;
            _navigationProjectsManager = navigationProjectsManager;
            _project = project;
            PreviewWidth = 120;
            PreviewHeight = 120;
            UpdatePreviews();
        }

        /// <summary>
        /// Being async void, this returns to the caller before the project has opened, and the
        /// caller cannot observe failures.
        /// </summary>
        public virtual async void SelectAsync()
        {
            await _navigationProjectsManager.OpenProjectAsync(ProjectPath);
        }

        /// <summary>
        /// Completes when the user finishes or abandons the inline edit; any result without text is
        /// normalised to string.Empty, so callers need only an emptiness check.
        /// </summary>
        public async Task<string> RenameAsync()
        {
            string result = await GetNewNameAsync().FreeContext();
            return result.HasText() ? result : string.Empty;
        }

        public void UpdateProject()
        {
            RaisePropertyChanged(nameof(ImageCount));
            RaisePropertyChanged(nameof(InfoText));
        }

        public void UpdatePreviews()
        {
            // Rebuilds only when there are images and a path; otherwise the existing array is
            // kept, unless the count is zero.
            if (ImageCount > 0 && !string.IsNullOrEmpty(ProjectPath))
            {
                Previews = new IImageControl[_previewsNumber];
                try
                {
                    // Previews are looked for in a "ProjectPreviews" folder inside the directory
                    // that holds the project file.
                    string projectFolder = Path.Combine(Directory.GetParent(ProjectPath).FullName, "ProjectPreviews");
                    if (Directory.Exists(projectFolder))
                    {
                        // Files are taken in whatever order Directory.GetFiles returns them, which
                        // is not guaranteed to be sorted.
                        string[] previewFilesToLoad = Directory.GetFiles(projectFolder);
                        // Example: with 3 files in the folder, slots 0 to 2 get bitmaps and slots
                        // 3 and 4 are set to null.
                        for (int i = 0; i < _previewsNumber; i++)
                        {
                            if (previewFilesToLoad.Length > i)
                            {
                                string previewPath = previewFilesToLoad[i];
                                Previews[i] = new BitmapImageControl(
                                    NativeImageCodec.LoadBitmapImageFromFile(previewPath), Stretch.UniformToFill);
                            }
                            else
                            {
                                Previews[i] = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any IO or decode failure is only logged; slots filled before the failure
                    // keep their bitmaps and the rest stay null.
                    Log.Error(ex);
                }
            }
            // With zero images, Previews becomes null rather than an array of null slots.
            if (ImageCount == 0)
            {
                Previews = null;
            }
            // Raised unconditionally, because Previews may have been replaced by a new array or by
            // null.
            RaisePropertyChanged(nameof(Previews));
        }

        private void NameChangedCommandExecute(EditableTextChangedEventArgs args)
        {
            // Done commits the new text; any other reason restores the previous text and cancels
            // the pending rename.
            if (args.Reason == TextChangeReason.Done)
            {
                SetName(args.NewText);
            }
            else
            {
                // If the previous text has content, SetName completes the pending task with it
                // first, so the cancel below only takes effect when that text is blank.
                SetName(args.PreviewsText);
                _renameTaskCompletionSource.TrySetCanceled();
            }
        }

        private void MouseOverCommandExecute(bool? isOver)
        {
            // A null pointer state counts as not over.
            IsMouseOver = isOver.GetValueOrDefault();
        }

        private void SetName(string newName)
        {
            // Text without content is ignored, which leaves the pending rename open.
            if (newName.HasText())
            {
                // Trimmed before completion, so the name handed back has no surrounding
                // whitespace.
                newName = newName.Trim();
                _renameTaskCompletionSource.TrySetResult(newName);
            }
        }

        private async Task<string> GetNewNameAsync()
        {
            // Any unfinished earlier rename is cancelled, so only one edit session is awaited at a
            // time.
            _renameTaskCompletionSource?.TrySetCanceled();
            _renameTaskCompletionSource = new TaskCompletionSource<string>();
            try
            {
                // Switches the view into edit mode; the await then holds until NameChangedCommand
                // completes or cancels the source.
                IsNameEditing = true;
                return await _renameTaskCompletionSource.Task.FreeContext();
            }
            catch (OperationCanceledException)
            {
                // Cancellation surfaces as null, which RenameAsync turns into an empty string.
                return default;
            }
            finally
            {
                // Reset on every outcome, so the tile always leaves edit mode.
                IsNameEditing = false;
            }
        }

        private string GetLocalizedLastEditDate()
        {
            // Uses the translator's culture, whereas LastEditDateFormatted uses
            // CultureInfo.CurrentCulture.
            CultureInfo currentCulture = Common.Localizer.Translator.Instance.GetCurrentCulture();
            return LastEditDate.Humanize(culture: currentCulture);
        }
    }
}
