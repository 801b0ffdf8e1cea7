/*
 * Filters images arriving from a parent smart filter into one recent-edits category model. The
 * category is chosen by that model's identifier: today, this week, this month or yesterday. The
 * node is built on the category model and refreshes its count when that model reports a change.
 * The parent's added images are handled on the dispatcher. Every time window is measured from the
 * moment the node was constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class RecentEditNodeViewModel : ShortcutNodeViewModel
    {
        private readonly SmartFilterNodeModel _recentEditModel;
        /// <summary>
        /// Fixed at construction; every comparison uses this instant, not the time of each check.
        /// </summary>
        private readonly DateTime _initalDateTime = DateTime.Now;
        /// <summary>
        /// Window widths in seconds are 86400, 604800 and 2592000; they are compared against
        /// Unix-second edit timestamps.
        /// </summary>
        private readonly double _oneDayDelta = TimeSpan.FromDays(1.0).TotalSeconds;
        private readonly double _weekDelta = TimeSpan.FromDays(7.0).TotalSeconds;
        private readonly double _monthDelta = TimeSpan.FromDays(30.0).TotalSeconds;
        private const string TODAY = "recent_edits_today";
        private const string WEEK = "recent_edits_week";
        private const string MONTH = "recent_edits_month";
        private const string YESTERDAY = "recent_edits_yesterday";

        public RecentEditNodeViewModel(SmartFilterNodeModel smartFilterModel, SmartFilterNodeModel recentEditModel,
            NodeViewModel parent, IDispatcher dispatcher)
            : base(recentEditModel, parent, dispatcher)
        {
            _recentEditModel = recentEditModel;
            recentEditModel.ImagesCountUpdated += OnImagesCountUpdated;
            smartFilterModel.ImagesAdded += OnImagesAdded;
        }

        private void OnImagesCountUpdated()
        {
            RefreshImagesCount();
        }

        private void OnImagesAdded(IReadOnlyCollection<IDAMImageModel> newChildren)
        {
            Dispatcher.InvokeAsync(() => GetImagesForNode(newChildren));
        }

        public void GetImagesForNode(IReadOnlyCollection<IDAMImageModel> parentNodeImages)
        {
            // An identifier matching none of the four constants adds no images.
            switch (_recentEditModel.Identifier)
            {
                case TODAY:
                    _recentEditModel.AddChildImageModels(
                        parentNodeImages.Where(image => ValidateEditedImagesDelta(image, _oneDayDelta)));
                    
                    break;
                case WEEK:
                    _recentEditModel.AddChildImageModels(parentNodeImages.Where(image =>
                        ValidateEditedImagesDelta(image, _weekDelta)));
                    break;
                case MONTH:
                    _recentEditModel.AddChildImageModels(parentNodeImages.Where(image =>
                        ValidateEditedImagesDelta(image, _monthDelta)));
                    break;
                case YESTERDAY:
                    _recentEditModel.AddChildImageModels(parentNodeImages.Where(ValidateEditedImagesYesterday));
                    break;
            }
        }
        
        private bool ValidateEditedImagesYesterday(IDAMImageModel imageModel)
        {
            var lastEdit = DateTimeHelper.GetDateTimeFromUnixSeconds(imageModel.LastEditTimestamp);
            // Compares calendar dates only. For a node built at 09:00, an edit at 23:30 the day
            // before matches, while one 25 hours earlier, at 08:00 two days before, does not.
            return _initalDateTime.Date - lastEdit.Date == TimeSpan.FromDays(1);
        }

        /// <summary>
        /// Rolling window. Take a node built at Unix second 1000000 with a one-day delta: an edit
        /// at 950000 gives 50000 &lt; 86400 and matches. A timestamp later than construction gives
        /// a negative gap and also matches.
        /// </summary>
        private bool ValidateEditedImagesDelta(IDAMImageModel imageModel, double lastEditDelta)
        {
            var initialValue = DateTimeHelper.GetUnixTimeSeconds(_initalDateTime);
            var lastEdit = imageModel.LastEditTimestamp;
            return initialValue - lastEdit < lastEditDelta;
        }
    }
}
