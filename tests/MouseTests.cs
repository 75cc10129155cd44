/*
 * Drives the canvas with presses, moves and releases, and checks picking, band selection, moving,
 * handle resizing of one unit or a group, the Readonly and SelectOnly modes, and dragging the
 * canvas itself inside its parent.
 */
using System.Drawing;
using System.Windows.Forms;
using DraviNia.Unit;
using Xunit;

namespace DraviNia.Tests
{
    public class MouseTests
    {
        [Fact]
        public void ClickPicksTopmostClickOnEmptyClearsAndDragBandSelects()
        {
            var _Canvas = new TestCanvas();
            var _A = _Canvas.Add(10, 10, 100, 100);
            var _B = _Canvas.Add(50, 50, 100, 100);
            int _Selected = 0;
            _Canvas.UnitSelected += delegate { _Selected++; };

            // The point (60, 60) lies in both units, and _B, added later and on top, is picked.
            _Canvas.PressAt(60, 60);
            Assert.Equal(new[] { _B }, _Canvas.GetSelectedUnitCollection());
            Assert.Equal(1, _Selected);
            _Canvas.ReleaseAt(60, 60);

            _Canvas.PressAt(300, 300);
            Assert.Empty(_Canvas.GetSelectedUnitCollection());
            // The band from 120 to 300 overlaps _B (50 to 150) but not _A (10 to 110), so overlap,
            // not containment, selects a unit. Widening the band to (20, 20) appends _A.
            _Canvas.MoveTo(120, 120);
            Assert.Equal(new[] { _B }, _Canvas.GetSelectedUnitCollection());
            _Canvas.MoveTo(20, 20);
            Assert.Equal(new[] { _B, _A }, _Canvas.GetSelectedUnitCollection());
            _Canvas.ReleaseAt(20, 20);
        }

        [Fact]
        public void DragMovesSelectedUnitsButNotLockedOnes()
        {
            var _Canvas = new TestCanvas();
            var _A = _Canvas.Add(10, 10, 50, 50);
            var _B = _Canvas.Add(100, 10, 50, 50);
            _B.Locked = true;
            _Canvas.AddSelectedUnit(_A);
            _Canvas.AddSelectedUnit(_B);
            int _Moving = 0, _Moved = 0;
            _Canvas.ItemMoving += delegate { _Moving++; };
            _Canvas.ItemLocationChanged += delegate { _Moved++; };

            _Canvas.PressAt(30, 30);
            _Canvas.MoveTo(35, 32);
            _Canvas.MoveTo(40, 35);
            _Canvas.ReleaseAt(40, 35);

            // The two moves add up to (10, 5). The locked _B stays put but stays selected;
            // ItemMoving fires once per move.
            Assert.Equal(new PointF(20, 15), _A.CanvasLocation);
            Assert.Equal(new PointF(100, 10), _B.CanvasLocation);
            Assert.Equal(new[] { _A, _B }, _Canvas.GetSelectedUnitCollection());
            Assert.Equal(2, _Moving);
            Assert.Equal(1, _Moved);
        }

        [Fact]
        public void HandleDragResizesOneUnitDownToTheMinimum()
        {
            var _Canvas = new TestCanvas();
            var _Unit = _Canvas.Add(100, 100, 100, 50);
            _Canvas.AddSelectedUnit(_Unit);
            int _Sizing = 0, _Sized = 0;
            _Canvas.ItemSizing += delegate { _Sizing++; };
            _Canvas.ItemSizeChanged += delegate { _Sized++; };

            // (197, 125) grabs the handle on the right edge, at mid-height, of the unit spanning
            // 100 to 200 by 100 to 150.
            _Canvas.PressAt(197, 125);
            _Canvas.MoveTo(247, 125);
            // The right edge follows the pointer: width = 247 - 100 = 147, not 100 + 50.
            Assert.Equal(new RectangleF(100, 100, 147, 50), _Unit.CanvasArea);
            _Canvas.MoveTo(50, 125);
            Assert.Equal(new RectangleF(100, 100, 1, 50), _Unit.CanvasArea);
            _Canvas.ReleaseAt(50, 125);

            Assert.Equal(2, _Sizing);
            Assert.Equal(1, _Sized);

            _Canvas.PressAt(103, 125);
            _Canvas.MoveTo(150, 125);
            // (103, 125) lies beside the now 1-wide unit, so no handle is grabbed and the drag
            // leaves the unit alone.
            Assert.Equal(new RectangleF(100, 100, 1, 50), _Unit.CanvasArea);
        }

        [Fact]
        public void KeepProportionKeepsTheRatio()
        {
            var _Canvas = new TestCanvas();
            var _Unit = _Canvas.Add(0, 0, 200, 100);
            _Unit.KeepProportion = true;
            _Canvas.AddSelectedUnit(_Unit);

            _Canvas.PressAt(197, 97);
            _Canvas.MoveTo(300, 180);

            // The bottom-right handle sets the width to 300, and the height follows the 2:1 ratio
            // to 150, ignoring the pointer's 180.
            Assert.Equal(new SizeF(300, 150), _Unit.CanvasSize);
        }

        [Theory]
        [InlineData(97, 150, 30, 60)]
        [InlineData(3, 20, 36, 32)]
        public void HandleDragScalesAGroup(int pHandleX, int pToX, float pX, float pWidth)
        {
            var _Canvas = new TestCanvas();
            var _Units = new[] { _Canvas.Add(0, 0, 10, 10), _Canvas.Add(20, 10, 40, 20), _Canvas.Add(90, 40, 10, 10) };
            foreach (var _Unit in _Units) _Canvas.AddSelectedUnit(_Unit);

            // The units span 0 to 100. Dragging the right handle to 150 scales by 1.5, putting the
            // middle unit at x 30, width 60. Dragging the left handle to 20 keeps the right edge
            // and scales by 0.8: x = 20 + 20 * 0.8 = 36, width 32.
            _Canvas.PressAt(pHandleX, 25);
            _Canvas.MoveTo(pToX, 25);

            Assert.Equal(new RectangleF(pX, 10, pWidth, 20), _Units[1].CanvasArea);
        }

        [Fact]
        public void ReadonlyIgnoresAPress()
        {
            var _Canvas = new TestCanvas();
            _Canvas.Add(10, 10, 50, 50);
            _Canvas.Setting.CanvasMode = Canvas.Mode.Readonly;

            _Canvas.PressAt(20, 20);

            Assert.Empty(_Canvas.GetSelectedUnitCollection());
        }

        [Fact]
        public void SelectOnlyReportsUnitAndCellAndKeepsTheSelection()
        {
            var _Canvas = new TestCanvas();
            var _Unit = _Canvas.Add(10, 10, 50, 50);
            var _Cell = new Cell { Area = new RectangleF(10, 10, 20, 20) };
            _Unit.CellList["c"] = _Cell;
            _Unit.ShowCellDetail = true;
            _Canvas.Setting.CanvasMode = Canvas.Mode.SelectOnly;
            Canvas.ItemClickedArgs _Clicked = null, _Hover = null;
            _Canvas.ItemClicked += (s, e) => _Clicked = e;
            _Canvas.ItemHover += (s, e) => _Hover = e;

            // In SelectOnly mode the press reports the unit and the cell under it through
            // ItemClicked, but selects nothing.
            _Canvas.PressAt(15, 15);
            Assert.Same(_Unit, _Clicked.Drawing);
            Assert.Same(_Cell, _Clicked.Cell);
            Assert.Empty(_Canvas.GetSelectedUnitCollection());

            // Over a cell, with ShowCellDetail on, the hover shows the hand cursor; elsewhere on
            // the unit, Cell is null and the hand is gone.
            _Canvas.MoveTo(15, 15);
            Assert.Same(_Cell, _Hover.Cell);
            Assert.Equal(Cursors.Hand, _Hover.Cursor);

            _Canvas.MoveTo(50, 50);
            Assert.Same(_Unit, _Hover.Drawing);
            Assert.Null(_Hover.Cell);
            Assert.NotEqual(Cursors.Hand, _Canvas.Cursor);
        }

        [Fact]
        public void CanvasMovingModeDragsTheCanvasInsideItsParent()
        {
            using (var _Form = new Form { ClientSize = new Size(800, 600) })
            {
                var _Canvas = new TestCanvas(1200, 900) { Location = new Point(-100, -50) };
                _Form.Controls.Add(_Canvas);
                _Canvas.Size = new Size(1200, 900);
                _Canvas.ControlMovingMode = true;

                // Each move shifts the canvas by the pointer's offset from the press point (300,
                // 200): (10, -5) gives (-90, -55).
                _Canvas.PressAt(300, 200);
                _Canvas.MoveTo(310, 195);
                Assert.Equal(new Point(-90, -55), _Canvas.Location);
                _Canvas.MoveTo(600, 195);
                // The next offset (300, -5) would put x at 210, but the 1200-wide canvas may not
                // leave a gap at the form's left, so x stops at 0.
                Assert.Equal(new Point(0, -60), _Canvas.Location);
                _Canvas.MoveTo(-1000, 1000);
                // With offset (-1300, 800), x stops at 800 - 1200 = -400 and y stops at 0.
                Assert.Equal(new Point(-400, 0), _Canvas.Location);

                _Canvas.CancelControlMoving();
                _Canvas.MoveTo(0, 0);
                Assert.Equal(new Point(-400, 0), _Canvas.Location);

                _Canvas.Size = new Size(1200, 500);
                // x 50 is held to 0, while the 500-high canvas, shorter than the 600-high form, is
                // centred: (600 - 500) / 2 = 50.
                Assert.Equal(new Point(0, 50), _Canvas.CheckCanvasLocation(new Point(50, -20)));
            }
        }
    }
}
