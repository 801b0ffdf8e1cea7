/*
 * Describes one onboarding step for binding. The constructor translates the title and info text
 * and turns the zero-based page index into a one-based label. It decides whether the back and done
 * buttons show from the index and the isLast flag. It loads the page's content from a text
 * resource embedded in the running assembly. All derived values are computed once at construction;
 * only Name can change later.
 */
using Common.MVVM;
using System.IO;
using System.Reflection;
using Common.Localizer.Helpers;

namespace TalleLin.UI.ViewModels.Onboarding
{
    public class OnboardingPage : ObservableItem
    {
        private string _title;
        private string _info;
        private string _pageNumber;
        private string _nameUIElement;
        private bool _isShowBack;
        private bool _isShowDone;
        private string _fileContent;

        public string Name { get; set; }

        public string Title { get => _title; private set => SetProperty(ref _title, value); }

        public string Info { get => _info; private set => SetProperty(ref _info, value); }

        public string PageNumber { get => _pageNumber; private set => SetProperty(ref _pageNumber, value); }

        public string NameUIElement { get => _nameUIElement; private set => SetProperty(ref _nameUIElement, value); }

        public bool IsShowBack { get => _isShowBack; private set => SetProperty(ref _isShowBack, value); }

        public bool IsShowDone { get => _isShowDone; private set => SetProperty(ref _isShowDone, value); }

        public string FileContent { get => _fileContent; private set => SetProperty(ref _fileContent, value); }

        public OnboardingPage(string name, string title, string info, int pageNumber, string nameUIElement, string resourceFileName, bool isLast = false)
        {
            Name = name;
            Title = title.Translate();
            Info = info.Translate();
            // The label is one-based: index 0 gives "1" and index 2 gives "3".
            PageNumber = $"{pageNumber + 1}";
            NameUIElement = nameUIElement;
            // Only the first page, index 0, hides the back button.
            IsShowBack = pageNumber != 0;
            IsShowDone = isLast;

            // The resource name is the fixed namespace prefix joined with a dot to
            // resourceFileName, so the file must be embedded under exactly that name.
            FileContent = GetEmbeddedResource("Aperty.Parts.Resources.Onboarding." + resourceFileName);
        }

        private string GetEmbeddedResource(string resourceName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            // If no resource has this name the stream is null and the StreamReader constructor
            // throws, so a wrong resourceFileName makes the constructor fail.
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
