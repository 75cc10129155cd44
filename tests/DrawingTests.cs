/*
 * Checks how Drawing carries its cells: they move and scale with it, are hit-tested in canvas or
 * unit coordinates, are copied with it, and are outlined by DrawArea.
 */
using System.Drawing;
using DraviNia.Unit;
using Xunit;

namespace DraviNia.Tests
{
    public class DrawingTests
    {
        [Fact]
        public void CellsFollowTheDrawingAndAreHitThere()
        {
            var _Drawing = new Drawing { CanvasSize = new SizeF(100, 100) };
            var _Cell = new Cell { Area = new RectangleF(10, 10, 20, 20) };
            _Drawing.CellList["c"] = _Cell;

            _Drawing.CanvasLocation = new PointF(50, 50);
            // Moving from (0, 0) to (50, 50) shifts the cell by 50 on each axis.
            Assert.Equal(new RectangleF(60, 60, 20, 20), _Cell.Area);
            _Drawing.CanvasSize = new SizeF(200, 50);
            // Width scales by 2 and height by 0.5 about (50, 50): x = 50 + 10 * 2 = 70, y = 50 +
            // 10 * 0.5 = 55, giving a size of 40 by 10.
            Assert.Equal(new RectangleF(70, 55, 40, 10), _Cell.Area);

            Assert.Same(_Cell, _Drawing.GetCellInfoHitTest(new Point(75, 60), true));
            // The point (25, 10) relative to the unit is (75, 60) on the canvas, inside the cell;
            // read as a canvas point, it misses.
            Assert.Same(_Cell, _Drawing.GetCellInfoHitTest(new Point(25, 10), false));
            Assert.Null(_Drawing.GetCellInfoHitTest(new Point(25, 10), true));
        }

        [Fact]
        public void ZeroSideLeavesTheCellsThatSide()
        {
            var _Drawing = new Drawing();
            var _Cell = new Cell { Area = new RectangleF(0, 0, 5, 5) };
            _Drawing.CellList["c"] = _Cell;

            _Drawing.CanvasSize = new SizeF(10, 0);
            // Width is 0 at the first set, so the cells keep theirs. The second set doubles the
            // width to 10, while the height stays 0 and the cells keep their 5.
            _Drawing.CanvasSize = new SizeF(20, 0);

            Assert.Equal(new RectangleF(0, 0, 10, 5), _Cell.Area);
        }

        [Fact]
        public void CopyIsIndependentWithItsOwnCells()
        {
            var _Drawing = new Drawing { CanvasKey = "k", CanvasSize = new SizeF(100, 100) };
            var _Cell = new Cell { Area = new RectangleF(10, 10, 20, 20) };
            _Drawing.CellList["c"] = _Cell;

            var _Copy = _Drawing.Copy();
            // Moving the copy shifts only its own cells; the original and its cell stay where they
            // were.
            _Copy.CanvasLocation = new PointF(50, 50);

            Assert.Equal("k", _Copy.CanvasKey);
            Assert.Equal(new RectangleF(60, 60, 20, 20), _Copy.CellList["c"].Area);
            Assert.Equal(PointF.Empty, _Drawing.CanvasLocation);
            Assert.Equal(new RectangleF(10, 10, 20, 20), _Cell.Area);
        }

        [Fact]
        public void DrawAreaFitsTheImageInsideThePaddingAndOutlinesCells()
        {
            var _Drawing = new Drawing { CanvasLocation = new PointF(10, 10), CanvasSize = new SizeF(60, 60), ShowCellDetail = true, Padding = new System.Windows.Forms.Padding(10) };
            _Drawing.CellList["c"] = new Cell { Area = new RectangleF(40, 40, 20, 20) };
            using (var _Image = new Bitmap(4, 4))
            using (var _Bitmap = new Bitmap(100, 100))
            using (var _Graphics = Graphics.FromImage(_Bitmap))
            {
                using (var _ImageGraphics = Graphics.FromImage(_Image)) _ImageGraphics.Clear(Color.Blue);

                // Offset (5, 0) puts the unit at x 15 to 75 and y 10 to 70. Padding 10 puts the
                // image at x 25 to 65 and y 20 to 60, and the cell is outlined at x 45 to 65 and y
                // 40 to 60, over the image.
                _Drawing.DrawArea(_Graphics, _Drawing.CanvasArea, new Point(5, 0), _Image, _Drawing.Padding, null);

                Assert.Equal(Color.LightSteelBlue.ToArgb(), _Bitmap.GetPixel(17, 15).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), _Bitmap.GetPixel(35, 30).ToArgb());
                Assert.Equal(Color.SteelBlue.ToArgb(), _Bitmap.GetPixel(45, 50).ToArgb());
                Assert.Equal(Color.DimGray.ToArgb(), _Bitmap.GetPixel(15, 50).ToArgb());
            }
        }
    }
}
