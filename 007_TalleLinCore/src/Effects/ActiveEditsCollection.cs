/*
 * Loads the edits list from a JSON file embedded in the executing assembly and turns its entries
 * into tool descriptions grouped by layer type. Every public getter goes through GetEdits, which
 * parses the JSON once and keeps the list. Each getter then asks IFiltersDTOFactory for one filter
 * per edit and stores its result in its own field, so the factory is called only on the first call
 * of each getter. Edits whose filter comes back null are left out of the descriptions.
 */
using Common.Infrastructure.Extensions;
using Common.Core.Interfaces.Filters;
using Common.ImageProcessing.Base.Edits;
using Common.Core.Storages;
using Newtonsoft.Json;
using System.Reflection;

namespace TalleLin.Core.Effects;

public class ActiveEditsCollection
{
    private const string JsonFileName = "EditsList.json";
    private readonly IFiltersDTOFactory _filtersDTOFactory;

    private IReadOnlyCollection<Edit> _allEdits;
    private IReadOnlyCollection<ToolDescription> _activeToolDescriptions;
    private List<ToolDescription> _adjustmentLayerDescriptions;
    /// <summary>
    /// Holds one inner list for each layer type other than Base and Adjustment, in the order
    /// Enum.GetValues returns them.
    /// </summary>
    private IEnumerable<IEnumerable<ToolDescription>> _peopleLayersTools;

    public ActiveEditsCollection(IFiltersDTOFactory filtersDTOFactory)
    {
        _filtersDTOFactory = filtersDTOFactory;
    }

    public IEnumerable<ToolDescription> GetActiveToolDescriptions()
    {
        if (_activeToolDescriptions == null)
        {
            // Base and Adjustment edits both count here, so adjustment tools also appear in
            // GetAdjustmentLayerToolsDescriptions. The two getters build their descriptions from
            // separate filter DTO instances.
            var allToolsEdits = GetEdits().Where(edit => edit.LayerType is LayerType.Base or LayerType.Adjustment);
            var toolsDescription = GetToolsDescription(allToolsEdits);
            _activeToolDescriptions = toolsDescription;
        }

        return _activeToolDescriptions;
    }

    public IEnumerable<ToolDescription> GetAdjustmentLayerToolsDescriptions()
    {
        if (_adjustmentLayerDescriptions == null)
        {
            var adjustmentLayerEdits = GetEdits().Where(edit => edit.LayerType is LayerType.Adjustment);
            var toolsDescription = GetToolsDescription(adjustmentLayerEdits);
            _adjustmentLayerDescriptions = toolsDescription;
        }

        return _adjustmentLayerDescriptions;
    }

    public IEnumerable<IEnumerable<ToolDescription>> GetPeopleLayersTools()
    {
        if (_peopleLayersTools == null)
        {
            var allEdits = GetEdits();
            var layerTypes = ((LayerType[])Enum.GetValues(typeof(LayerType)))
                .Where(layerType => layerType is not (LayerType.Base or LayerType.Adjustment));
            var peopleLayersTools = new List<IEnumerable<ToolDescription>>();

            foreach (var layerType in layerTypes)
            {
                // A layer type with no edits still gets an empty list, so positions follow the
                // filtered enum order. For example, if LayerType has Base, Adjustment and two
                // other values, the result always has two entries.
                var layerEdits = allEdits.Where(edit => edit.LayerType == layerType);
                var layerTools = GetToolsDescription(layerEdits);
                peopleLayersTools.Add(layerTools);
            }

            _peopleLayersTools = peopleLayersTools;
        }

        return _peopleLayersTools;
    }

    private List<ToolDescription> GetToolsDescription(IEnumerable<Edit> edits)
    {
        var toolsDescription = new List<ToolDescription>();
        foreach (var edit in edits)
        {
            var filterDto = _filtersDTOFactory.CreateFilter(edit.Identifier.ToFilterType());
            if (filterDto != null)
            {
                toolsDescription.Add(filterDto.GetToolDescription());
            }
        }

        return toolsDescription;
    }

    private IEnumerable<Edit> GetEdits()
    {
        if (_allEdits == null)
        {
            var editsJson = GetEditsJson();
            _allEdits = JsonConvert.DeserializeObject<List<Edit>>(editsJson);
        }

        return _allEdits;
    }

    private string GetEditsJson()
    {
        return Assembly.GetExecutingAssembly().ReadFileFromAssembly(JsonFileName);
    }
}
