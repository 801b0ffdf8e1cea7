/*
 * Supplies the right-panel content for this navigation model: GetView always returns one
 * DevelopView, created on first request and reused afterwards. The dispatcher and event aggregator
 * are passed to the base class, which takes them in the reverse order.
 */
using FenteNo.Core;
using Common.Infrastructure.ApplicationEnvironment;
using Prism.Events;
using Common.Infrastructure.Enums;
using FenteNo.DAM.AppBase.Models;
using TalleLin.UI.Views.RightPanel;
using Common.Infrastructure.Interfaces;
using Common.Core;

namespace TalleLin.UI.Models
{
    public class L5RightPanelNavigationModel : BaseRightPanelNavigationModel
    {
        private IView _developView = null;

        public L5RightPanelNavigationModel(IDispatcher dispatcher, IEventAggregator eventAggregator) : base(eventAggregator, dispatcher)
        {
        }

        protected override IView GetView()
        {
            return GetDevelopView();
        }

        #region Отдельные view и ViewModels

        private IView GetDevelopView()
        {
            // The ?? assignment creates the DevelopView only when _developView is still null, so
            // every later call returns the same cached instance.
            return _developView ?? (_developView = new DevelopView());
        }

        #endregion
    }
}
