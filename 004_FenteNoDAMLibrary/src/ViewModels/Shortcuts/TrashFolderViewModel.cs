/*
 * A trash shortcut that accepts dropped image collections and binds them to its model. The user
 * shortcut drops accepted by the base class are not accepted here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class TrashFolderViewModel : ShortcutNodeViewModel
    {
        public TrashFolderViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent, IDispatcher dispatcher)
            : base(smartFilterModel, parent, dispatcher)
        {
        }

        protected override bool CanItemsDroppedCommandExecute(IDataObject data)
        {
            if (data == null) return false;
            return data.GetDataPresent(typeof(IEnumerable<IDAMImageModel>));
        }

        protected override void ItemsDroppedCommandExecute(IDataObject data)
        {
            // A drop on an inaccessible node is ignored without any notice.
            if (!IsAccessible)
                return;

            if (data.TryGetData(out IEnumerable<IDAMImageModel> images))
            {
                // The images are copied into a list before the asynchronous bind, and the task
                // goes to FreeContext instead of being awaited.
                Model.BindImagesToNodeAsync(images.ToList()).FreeContext();
            }
        }
    }
}
