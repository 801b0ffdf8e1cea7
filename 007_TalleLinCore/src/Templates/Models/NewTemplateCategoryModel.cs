/*
 * Represents one template category whose display name is translated while its analytics name keeps
 * the raw config name. Child collections come from the constructor and from later AddChildren
 * calls. AddChildren replaces the whole child list with a newly sorted one. RemoveChild reports a
 * deletion through the template reporter.
 */
namespace TalleLin.Core.Templates.Models;

using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;
using Core.Templates.Deserializing;
using Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using Core.Templates.Factories;
using Core.Templates.Navigation;
using Core.Templates.Translator;

internal class NewTemplateCategoryModel : INewTemplateCategoryModel
{
	private readonly ITemplateReporter _templateReporter;
	
	private readonly SortedItemComparer _comparer = new();

	private List<INewTemplateCollectionModel> _children;

	public NewTemplateCategoryModel(IEnumerable<INewTemplateCollectionModel> templateCollectionModels,
		ICategoryConfig config, ITemplateTranslator templateTranslator, ITemplateReporter templateReporter, int order)
	{
		this._templateReporter = templateReporter;
		this.AnalyticsName = config.Name;
		this.Identifier = config.Identifier;
		// Falls back to the untranslated config name when there is no translator or when Translate
		// returns null.
		this.Name = templateTranslator?.Translate(config.Name) ?? config.Name;
		this.Order = order;
		this.Tags = config.Tags;
		this.Description = config.Description;
		// The initial children keep the order they were given in; sorting by the comparer only
		// happens in AddChildren.
		this._children = templateCollectionModels.OrEmptyIfNull().ToList();
	}

	public int Order { get; }
	public string Name { get; }
	public string AnalyticsName { get; }

	public DateTime CreationDate => DateTime.MinValue;

	public string Description { get; }
	public string Identifier { get; }
	/// <summary>
	/// Exposes the live list, so a reference taken before AddChildren still points at the old list,
	/// because AddChildren assigns a new one.
	/// </summary>
	public IReadOnlyCollection<INewTemplateCollectionModel> Children => this._children;

	public IReadOnlyCollection<string> Tags { get; }
	
	public void OnNavigateTo() { }

	public void OnNavigateFrom() { }

	public void AddChildren(IEnumerable<INewTemplateCollectionModel> children)
	{
		// Drops null entries, merges them with the existing children and re-sorts everything;
		// duplicates are not removed.
		this._children = this._children
				.Concat(children.WhereNotNull())
				.OrderBy(x => x, this._comparer)
				.ToList();
	}

	public void RemoveChild(INewTemplateCollectionModel child) {
		// The deletion is only reported when the child was actually in the list, so removing an
		// absent child has no effect.
		if (this._children.Remove(child)) {
			this._templateReporter.RaiseCollectionDeleted(child);
		}
	}
}
