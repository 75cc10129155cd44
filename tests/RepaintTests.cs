/*
 * Shows a test canvas in a form, then checks the clip rectangles from its Paint events:
 * InvalidateCell repaints exactly the cell's area, and InvalidateOptimized repaints one region
 * covering a given rectangle.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DraviNia.Unit;
using Xunit;

namespace DraviNia.Tests
{
    public class RepaintTests
    {
        [Fact]
        public void InvalidateCellAndInvalidateOptimizedRepaintTheirRegion()
        {
            using (var _Form = new Form { ClientSize = new Size(400, 400) })
            {
                var _Canvas = new TestCanvas();
                _Form.Controls.Add(_Canvas);
                var _Unit = _Canvas.Add(100, 100, 40, 30);
                // The cell spans 110..120 by 120..125, inside the unit's 100..140 by 100..130
                // bounds.
                var _Cell = new Cell { Area = new RectangleF(110, 120, 10, 5) };
                _Unit.CellList["c"] = _Cell;
                var _Clips = new List<Rectangle>();
                _Canvas.Paint += (s, e) => _Clips.Add(e.ClipRectangle);
                _Form.Show();
                // Runs the first full paint, so clearing the list leaves only clips caused by the
                // calls under test.
                Application.DoEvents();

                _Clips.Clear();
                _Canvas.InvalidateCell(_Cell);
                Application.DoEvents();
                Assert.Equal(new[] { new Rectangle(110, 120, 10, 5) }, _Clips);

                _Clips.Clear();
                _Canvas.InvalidateOptimized();
                Application.DoEvents();
                // Exactly one Paint event is expected for the whole optimized invalidation.
                Assert.Single(_Clips);
                Assert.True(_Clips[0].Contains(new Rectangle(50, 50, 140, 130)));
            }
        }
    }
}
