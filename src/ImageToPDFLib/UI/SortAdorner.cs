/*
 * Adorner that paints a sort-direction arrow near an element's right edge. The direction is fixed
 * at construction, so showing a different direction needs a new adorner.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace ImageToPDFLib.UI
{
    /// <summary>
    /// Draws a small arrow at the right of a column header: up for ascending, down for descending.
    /// </summary>
    public class SortAdorner : Adorner
    {
        private static readonly Geometry AscendingArrow = Geometry.Parse("M 0,5 L 5,0 L 10,5 Z");
        private static readonly Geometry DescendingArrow = Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");

        public SortAdorner(UIElement element, ListSortDirection direction)
            : base(element)
        {
            Direction = direction;
        }

        public ListSortDirection Direction { get; private set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Elements narrower than 20 units get no arrow, which leaves room for the 10-wide
            // triangle and its 5-unit right margin.
            if (AdornedElement.RenderSize.Width < 20)
            {
                return;
            }
            // Example: a 100 by 25 header puts the triangle at x 85 to 95 and y 10 to 15.
            drawingContext.PushTransform(new TranslateTransform(
                AdornedElement.RenderSize.Width - 15,
                (AdornedElement.RenderSize.Height - 5) / 2));
            drawingContext.DrawGeometry(Brushes.Black, null, Direction == ListSortDirection.Ascending ? AscendingArrow : DescendingArrow);
            drawingContext.Pop();
        }
    }
}
