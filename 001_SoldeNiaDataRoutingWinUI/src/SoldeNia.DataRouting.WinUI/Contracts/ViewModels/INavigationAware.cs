/*
 * Lets a view model react when navigation enters or leaves its page.
 */
namespace SoldeNia.DataRouting.WinUI.Contracts.ViewModels;

public interface INavigationAware
{
    void OnNavigatedTo(object parameter);

    void OnNavigatedFrom();
}
