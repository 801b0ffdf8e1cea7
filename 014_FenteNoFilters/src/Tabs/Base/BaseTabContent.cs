/*
 * Base for tab content view models: it stores the back title and type name passed by subclasses
 * and gives empty virtual hooks for layer changes and navigation. Subclasses override only the
 * hooks they need. WriteLog passes text to a performance logger that each instance creates for
 * itself.
 */
using System;
using System.Threading.Tasks;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Enums;
using Common.MVVM;
using FenteNo.Filters.Tabs.Content.Interfaces;

namespace FenteNo.Filters.Tabs.Base
{
    public abstract class BaseTabContent : ObservableItem, ITabContent
    {
        private readonly IPerformanceLogger _logger;

        public string TypeName { get; }

        public event Action<bool> VisibilityChanged;

        public bool IsSelected { get; set; }

        public string BackTitle { get; }

        protected BaseTabContent(string backTitle, string typeName)
        {
            BackTitle = backTitle;
            TypeName = typeName;

            _logger = LoggersFactory.CreatePerformanceLogger();
        }
        
        public virtual void SetCurrentLayer(LayerInfo layerInfo)
        {
        }
        
        public virtual Task OnNavigateToModuleAsync(NavigationToViewEnum currentMode)
        {
            return Task.CompletedTask;
        }
    
        public virtual void OnNavigateTo()
        { 
        }

        public virtual void OnNavigateFrom()
        {
        }

        public void WriteLog(string text)
        {
            // The text is written as an end entry of the performance log.
            _logger.WriteLogEnd(text);
        }
    }
}
