/*
 * Reads the shown page's ViewModel property by reflection, or null when frame, content or property
 * is absent.
 */
using Microsoft.UI.Xaml.Controls;

namespace SoldeNia.DataRouting.WinUI.Helpers;

public static class FrameExtensions
{
    public static object? GetPageViewModel(this Frame frame)
        => frame?.Content?.GetType().GetProperty("ViewModel")?.GetValue(frame.Content, null);
}
