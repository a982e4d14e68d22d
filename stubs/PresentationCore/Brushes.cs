// Stand-in for System.Windows.Media brushes of WPF's PresentationCore (not in Mono): only what symeNex.Models.VisualSettings uses.
namespace System.Windows.Media
{
    public abstract class Brush { }

    public sealed class SolidColorBrush : Brush { }

    public static class Brushes
    {
        public static SolidColorBrush Black { get { return new SolidColorBrush(); } }
    }
}
