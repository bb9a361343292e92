/*
 * Builds the dependency container when the app is constructed and starts activation once it
 * launches, with GetService as the static way other code takes services from that container. The
 * data hub connection and the presentations API client are built at registration from the
 * DataHub:Url and MAPI:BaseUrl configuration values, while most other services are created on
 * first request. The UDP senders, serial port, selection services and SignalR services are
 * singletons, so the pages and the routing services share one instance of each.
 */
using System.IO.Ports;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.UI.Xaml;
using SoldeNia.Core.Features.MAPI;
using SoldeNia.DataRouting.WinUI.Activation;
using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNia.DataRouting.WinUI.Core.Contracts.Services;
using SoldeNia.DataRouting.WinUI.Core.Services;
using SoldeNia.DataRouting.WinUI.Models;
using SoldeNia.DataRouting.WinUI.Services;
using SoldeNia.DataRouting.WinUI.ViewModels;
using SoldeNia.DataRouting.WinUI.Views;

namespace SoldeNia.DataRouting.WinUI;

public partial class App : Application
{
    // The .NET Generic Host provides dependency injection and the configuration of appsettings.json.
    public IHost Host { get; }

    public static T GetService<T>()
        where T : class
    {
        // Throws instead of returning null when the type has no registration, so a missing
        // registration surfaces at the first call.
        if ((App.Current as App)!.Host.Services.GetService(typeof(T)) is not T service)
        {
            throw new ArgumentException($"{typeof(T)} needs to be registered in ConfigureServices within App.xaml.cs.");
        }

        return service;
    }

    public static Window MainWindow { get; } = new MainWindow();

    public App()
    {
        InitializeComponent();

        // The content root is set to the app's own folder, so configuration files are looked up
        // beside the executable rather than in the working directory.
        Host = Microsoft.Extensions.Hosting.Host.
        CreateDefaultBuilder().
        UseContentRoot(AppContext.BaseDirectory).
        ConfigureServices((context, services) =>
        {
            // Activation and the template's services
            services.AddTransient<ActivationHandler<LaunchActivatedEventArgs>, DefaultActivationHandler>();
            services.AddSingleton<IActivationService, ActivationService>();
            services.AddSingleton<ILocalSettingsService, LocalSettingsService>();
            services.AddSingleton<IThemeSelectorService, ThemeSelectorService>();
            services.AddSingleton<IPageService, PageService>();
            services.AddSingleton<INavigationService, NavigationService>();
            services.AddTransient<INavigationViewService, NavigationViewService>();
            services.AddSingleton<IFileService, FileService>();

            // The data hub, the presentations API and sign-in
            services.AddSingleton(new HubConnectionBuilder().WithUrl(context.Configuration["DataHub:Url"]!).Build());
            services.AddSingleton<ObservableHub>();
            services.AddSingleton(new MAPIService(new HttpClient { BaseAddress = new Uri(context.Configuration["MAPI:BaseUrl"]!) }));
            services.AddSingleton<SignInService>();
            services.AddSingleton<UserState>();

            // Receivers, senders and the routing between them and the hub
            services.AddSingleton<UDPListener>();
            // Each call adds a separate registration, so GetServices<UDPSender> yields three
            // distinct singletons, while GetService<UDPSender> returns the last one.
            services.AddSingleton<UDPSender>();
            services.AddSingleton<UDPSender>();
            services.AddSingleton<UDPSender>();
            // One SerialPort object, created here, is shared by everything that resolves it.
            services.AddSingleton(new SerialPort());
            services.AddSingleton<ObservableSerial>();
            services.AddSingleton<TransmitCommSelectionService>();
            services.AddSingleton<ReceiveCommSelectionService>();
            services.AddSingleton<SignalRSendingService>();
            services.AddSingleton<SignalRReceivingService>();

            // Views and ViewModels; the shell shows the state of the first UDP sender, the one that ReceiveViewModel calls Sender
            services.AddSingleton<SignInViewModel>();
            // Transient view models are rebuilt on every resolve, so state they hold does not
            // survive into a later resolve; state that must be shared lives in the singleton
            // services.
            services.AddTransient<TransmitViewModel>();
            services.AddTransient<ReceiveViewModel>();
            services.AddTransient<SettingsViewModel>();
            // ActivatorUtilities uses the given sender for the matching constructor parameter and
            // resolves all other parameters from the container.
            services.AddTransient(provider => ActivatorUtilities.CreateInstance<ShellViewModel>(provider, provider.GetServices<UDPSender>().First()));
            services.AddTransient<ShellPage>();

            // Configuration
            services.Configure<LocalSettingsOptions>(context.Configuration.GetSection(nameof(LocalSettingsOptions)));
        }).
        Build();
    }

    protected async override void OnLaunched(LaunchActivatedEventArgs args)
    {
        base.OnLaunched(args);

        // Activation runs after the base launch logic, with the launch arguments passed on
        // unchanged.
        await App.GetService<IActivationService>().ActivateAsync(args);
    }
}
