/*
 * Declares an attached bool property, IsOverflowed, defaulting to false, which any UIElement can
 * carry and XAML can set or bind through the static Set and Get accessors.
 */
using System.Windows;

namespace JalviLor.Utils;

public static class XamlExtensions
{
  public static readonly DependencyProperty IsOverflowed = DependencyProperty.RegisterAttached(
    "IsOverflowed", typeof(bool), typeof(XamlExtensions), new PropertyMetadata(default(bool)));

  public static void SetIsOverflowed(UIElement element, bool value)
  {
    element.SetValue(IsOverflowed, value);
  }

  public static bool GetIsOverflowed(UIElement element)
  {
    return (bool)element.GetValue(IsOverflowed);
  }
}
