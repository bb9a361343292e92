/*
 * Handles a launch that no other handler served by opening the Transmit page, passing the launch's
 * argument string as the navigation parameter.
 */
using Microsoft.UI.Xaml;
using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNia.DataRouting.WinUI.ViewModels;

namespace SoldeNia.DataRouting.WinUI.Activation;

public class DefaultActivationHandler : ActivationHandler<LaunchActivatedEventArgs>
{
    private readonly INavigationService _navigationService;

    public DefaultActivationHandler(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    /// <summary>
    /// Also true when no Frame is set yet, since Frame?.Content is then null.
    /// </summary>
    protected override bool CanHandleInternal(LaunchActivatedEventArgs args)
    {
        // None of the ActivationHandlers has handled the activation.
        return _navigationService.Frame?.Content == null;
    }

    protected async override Task HandleInternalAsync(LaunchActivatedEventArgs args)
    {
        // TransmitViewModel's full name is the key PageService maps to TransmitPage.
        _navigationService.NavigateTo(typeof(TransmitViewModel).FullName!, args.Arguments);

        await Task.CompletedTask;
    }
}
