/*
 * Rewrites plist condition strings into expression text in two forms and extracts the parameter
 * names they reference. Every entry point first strips SELF. prefixes and quotes and wraps the
 * text in parentheses, so the name patterns, which look behind for an opening parenthesis, can
 * match at the start.
 */
namespace BravoRix.Core.Filters.LogicalOperation;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public static class LogicalExpressionsParser
{
    /// <summary>
    /// Captures the name between an opening parenthesis and .value, skipping leading spaces; a name
    /// containing parentheses does not match.
    /// </summary>
    private const string ValuePattern = @"(?<=\()(?:\s*)([^()]*?)(?=\.value)(?=\s*?)";

    private const string HasChangesPattern = @"(?<=\()(?:\s*)([^()]*?)(?=\.hasChanges)(?=\s*?)";

    /// <summary>
    /// Matches an equals sign not preceded by !, so != is left as it is.
    /// </summary>
    private const string SingleEqualsSignPattern = @"(?<!\!)=";

    private const string RemovePattern = @"(SELF\.|&apos;|')";

    private static readonly Regex _valueRegex = new Regex(ValuePattern, RegexOptions.Compiled);

    private static readonly Regex _hasChangesRegex = new Regex(HasChangesPattern, RegexOptions.Compiled);

    private static readonly Regex _equalsRegex = new Regex(SingleEqualsSignPattern, RegexOptions.Compiled);

    private static readonly Regex _removeRegex = new Regex(RemovePattern, RegexOptions.Compiled);

    private static string _isEffectChangedName = "IsEffectChanged";

    private static readonly string _isEffectChanged = $".{_isEffectChangedName}()";

    public static string? ParseExpression(string? plistCondition)
    {
        if (string.IsNullOrWhiteSpace(plistCondition))
        {
            return null;
        }

        var logicalExpression = PreparePlistCondition(plistCondition);

        // For example, (Exposure.value > 0) becomes (ParamName = "Exposure").value > 0), then ==
        // replaces =, and the .value replacement gives (ParamName == "Exposure") && (Value > 0).
        logicalExpression = _valueRegex.Replace(logicalExpression, @"ParamName = ""$1"")");
        logicalExpression = _equalsRegex.Replace(logicalExpression, "==");
        logicalExpression = logicalExpression.Replace(".value", " && (Value")
            .Replace("&amp;", "&");

        return logicalExpression;
    }

    public static string ParseToDictionaryExpression(string plistCondition)
    {
        if (string.IsNullOrWhiteSpace(plistCondition))
        {
            return null;
        }

        var logicalExpression = PreparePlistCondition(plistCondition);

        // For example, (Exposure.value > 0) becomes (it["Exposure"] != null &&
        // it["Exposure"].Value > 0) once .value is renamed below.
        logicalExpression = _valueRegex.Replace(logicalExpression, @"it[""$1""] != null && it[""$1""]");

        // A .hasChanges reference is guarded the same way, and its suffix later becomes
        // .IsEffectChanged().
        logicalExpression = _hasChangesRegex.Replace(logicalExpression, @"it[""$1""] != null && it[""$1""]");

        logicalExpression = logicalExpression.Replace(".value", ".Value")
            .Replace("&amp;", "&").Replace(".hasChanges", _isEffectChanged);

        return logicalExpression;
    }

    public static ICollection<string>? ParseDependencies(string? plistCondition)
    {
        if (string.IsNullOrWhiteSpace(plistCondition))
        {
            return null;
        }

        plistCondition = PreparePlistCondition(plistCondition);

        // Duplicate names collapse into one set entry. Names used only with .hasChanges are not
        // collected.
        return _valueRegex.Matches(plistCondition).Select(match => match.Groups[1].Value).ToHashSet();
    }

    private static string PreparePlistCondition(string plistCondition)
    {
        var preparedPlistCondition = _removeRegex.Replace(plistCondition, string.Empty).Trim();
        // A condition that already starts with ( is left unwrapped, even when that parenthesis
        // closes before the end.
        if (!preparedPlistCondition.StartsWith("(",
                StringComparison.OrdinalIgnoreCase))
        {
            preparedPlistCondition = $"({preparedPlistCondition})";
        }

        return preparedPlistCondition;
    }
}
