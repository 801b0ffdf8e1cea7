/*
 * Paired hooks called on navigating to and from an item.
 */
namespace TalleLin.Core.Templates.Navigation;

public interface INavigationItem
{
    void OnNavigateTo();

    void OnNavigateFrom();
}
