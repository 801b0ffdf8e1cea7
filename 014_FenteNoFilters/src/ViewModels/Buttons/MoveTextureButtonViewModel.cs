/*
 * Paint-mode button bound to the BrushMove view. Checking it navigates there through the base
 * class and then calls StartPaint, which starts StartMoveTextureAsync through DontAwaitLogError
 * without awaiting it. Pressing Escape while subscribed unchecks the button, which goes back to
 * Layers if BrushMove is still current.
 */
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Settings;
using FenteNo.Filters.ViewModels.Filters;
using Prism.Commands;
using Prism.Events;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenteNo.Filters.ViewModels.Base;
using Common.Brush.ViewModels;

namespace FenteNo.Filters.ViewModels.Buttons
{
    using FenteNo.Filters.Models;
    using FenteNo.Filters.ViewModels.Filters;

    public class MoveTextureButtonViewModel : PaintButtonViewModel
    {
        /// <summary>
        /// The label is translated here before it reaches the base, so callers pass the
        /// untranslated text.
        /// </summary>
        public MoveTextureButtonViewModel(FilterModel filterModel, string buttonText, IEventAggregator eventAggregator)
            : base(filterModel, buttonText.Translate(), NavigationToViewEnum.BrushMove, eventAggregator)
        {
        }

        public async Task StartMoveTextureAsync()
        {
            await Task.CompletedTask;
        }

        protected override void StartPaint()
        {
            StartMoveTextureAsync().DontAwaitLogError();
        }

        protected override void OnEscapeKeyDownEvent(KeyEventArgs e)
        {
            Uncheck();
        }
    }
}
