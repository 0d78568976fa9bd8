// Stand-in for the PancakeView control, which is not served here: a ContentView that takes the
// properties the XAML sets (corner radius, shadow, gradient stops) and shows its content.
// Drawing the corners, shadow and gradient is the platform's.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
        public CornerRadius CornerRadius { get; set; }
        public DropShadow Shadow { get; set; }
        public GradientStopCollection BackgroundGradientStops { get; set; } = new GradientStopCollection();
    }

    public class DropShadow
    {
        public Color Color { get; set; }
        public Point Offset { get; set; }
    }

    public class GradientStopCollection : ObservableCollection<GradientStop>
    {
    }

    public class GradientStop
    {
        public Color Color { get; set; }
        public float Offset { get; set; }
    }
}
