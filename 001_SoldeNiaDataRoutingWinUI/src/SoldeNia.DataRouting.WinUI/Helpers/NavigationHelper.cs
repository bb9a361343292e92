/*
 * Defines an attached string property, NavigateTo, that XAML can set on NavigationViewItem
 * elements. The static getter and setter read and write it through the item's dependency-property
 * store, and its default is null.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace SoldeNia.DataRouting.WinUI.Helpers
{
    public class NavigationHelper
    {
        public static string GetNavigateTo(NavigationViewItem item)
            => (string)item.GetValue(NavigateToProperty);

        public static void SetNavigateTo(NavigationViewItem item, string value)
            => item.SetValue(NavigateToProperty, value);

        public static readonly DependencyProperty NavigateToProperty =
            DependencyProperty.RegisterAttached("NavigateTo", typeof(string), typeof(NavigationHelper), new PropertyMetadata(null));
    }
}
