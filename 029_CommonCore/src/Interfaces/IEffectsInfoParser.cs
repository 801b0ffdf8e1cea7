using System.Collections.Generic;
using Common.Core.DataModels;
using PListNet.Nodes;

namespace Common.Core.Interfaces
{
    public interface IEffectsInfoParser
    {
        /// <summary>
        /// Categories come back through the out list, beside the returned adjustment layer infos.
        /// </summary>
        IReadOnlyCollection<AdjustmentLayerInfo> GetCategoriesInfo(DictionaryNode rootNode, out List<CategoryInfo> categories);
    }
}
