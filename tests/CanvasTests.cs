/*
 * Exercises Canvas unit handling through TestCanvas: adding and centring units, background
 * painting, the Main.IsReady gate, selection, removal events, z-order, key and hit lookups, and
 * the marks drawn on selected locked units. Each test builds a fresh canvas.
 */
using System.Drawing;
using DraviNia.Unit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraviNia.Tests
{
    public class CanvasTests
    {
        /// <summary>
        /// This is Drawing's fill colour, so a pixel of this colour lies inside a painted unit.
        /// </summary>
        static readonly int _Fill = Color.LightSteelBlue.ToArgb();
        static readonly int _White = Color.White.ToArgb();

        [Fact]
        public void AddUnitCentresAndDrawAreaPaintsIt()
        {
            var _Canvas = new TestCanvas(300, 200);
            var _Unit = new Drawing { CanvasSize = new SizeF(100, 50) };
            // A plain AddUnit centres the unit: (300 - 100) / 2 = 100 and (200 - 50) / 2 = 75.
            _Canvas.AddUnit(_Unit);
            Assert.Equal(new PointF(100, 75), _Unit.CanvasLocation);

            using (var _Bitmap = _Canvas.Draw())
            {
                Assert.Equal(_White, _Bitmap.GetPixel(10, 10).ToArgb());
                Assert.Equal(_Fill, _Bitmap.GetPixel(150, 100).ToArgb());
            }
        }

        [Fact]
        public void AddUnitKeepsPlaceClampsSizeAndSelectsWhenAsked()
        {
            var _Canvas = new TestCanvas();
            int _Selected = 0, _Counted = 0;
            _Canvas.UnitSelected += delegate { _Selected++; };
            _Canvas.UnitCountChanged += delegate { _Counted++; };
            var _Unit = new Drawing { CanvasLocation = new PointF(7, 9) };

            // These arguments keep the given location and select the unit, and the empty size
            // still grows to 1 by 1.
            _Canvas.AddUnit(_Unit, false, true);

            Assert.Equal(new RectangleF(7, 9, 1, 1), _Unit.CanvasArea);
            Assert.Equal(new[] { _Unit }, _Canvas.GetSelectedUnitCollection());
            Assert.Equal(1, _Selected);
            Assert.True(_Counted >= 1);
        }

        [Fact]
        public void BackgroundIsTextureOrColourOrNothing()
        {
            var _Canvas = new TestCanvas(50, 50);
            using (var _Bitmap = _Canvas.Draw()) Assert.Equal(_White, _Bitmap.GetPixel(20, 20).ToArgb());

            _Canvas.SetCanvasDrawBackground(false);
            using (var _Bitmap = _Canvas.Draw()) Assert.Equal(0, _Bitmap.GetPixel(20, 20).A);

            // Setting a colour fills the background with it, even after
            // SetCanvasDrawBackground(false).
            _Canvas.Setting.CanvasBackgroundColor = Color.Green;
            using (var _Bitmap = _Canvas.Draw()) Assert.Equal(Color.Green.ToArgb(), _Bitmap.GetPixel(20, 20).ToArgb());
        }

        [Fact]
        public void PaintShowsNothingBeforeMainIsReady()
        {
            var _Canvas = new TestCanvas(50, 50);
            try
            {
                using (var _Bitmap = new Bitmap(50, 50))
                using (var _Graphics = Graphics.FromImage(_Bitmap))
                {
                    // Before IsReady is set, PaintInto leaves the fresh bitmap transparent;
                    // afterwards the same call paints the white background.
                    Main.IsReady = false;
                    _Canvas.PaintInto(_Graphics);
                    Assert.Equal(0, _Bitmap.GetPixel(20, 20).A);

                    Main.IsReady = true;
                    _Canvas.PaintInto(_Graphics);
                    Assert.Equal(_White, _Bitmap.GetPixel(20, 20).ToArgb());
                }
            }
            finally
            {
                // Puts the shared static flag back to true whatever the asserts did, so later
                // tests paint.
                Main.IsReady = true;
            }
        }

        [Fact]
        public void SelectionCalls()
        {
            var _Canvas = new TestCanvas();
            var _A = _Canvas.Add(10, 10, 20, 20);
            _Canvas.Add(50, 50, 20, 20);
            var _C = _Canvas.Add(100, 40, 20, 30);
            int _Selected = 0;
            _Canvas.UnitSelected += delegate { _Selected++; };

            // A unit that was never added to the canvas is not selected and raises no event.
            _Canvas.AddSelectedUnit(new Drawing());
            Assert.Empty(_Canvas.GetSelectedUnitCollection());

            _Canvas.AddSelectedUnit(_C);
            _Canvas.AddSelectedUnit(_A);
            Assert.Equal(new[] { _C, _A }, _Canvas.GetSelectedUnitCollection());
            // The selection keeps the order C then A, while the sorted form returns A before C.
            Assert.Equal(new[] { _A, _C }, _Canvas.GetSortedSelectedUnitCollection());
            // This is the union of A (10, 10, 20, 20) and C (100, 40, 20, 30): x from 10 to 120
            // and y from 10 to 70, giving 110 by 60.
            Assert.Equal(new RectangleF(10, 10, 110, 60), _Canvas.GetSelectedArea());
            // Each accepted selection raises one event, and ClearSelected adds a third.
            Assert.Equal(2, _Selected);

            _Canvas.ClearSelected();
            Assert.Empty(_Canvas.GetSelectedUnitCollection());
            Assert.Equal(3, _Selected);
        }

        [Fact]
        public void RemovalRaisesUnitCountChanged()
        {
            var _Canvas = new TestCanvas();
            var _A = _Canvas.Add(0, 0, 10, 10);
            var _B = _Canvas.Add(20, 0, 10, 10);
            var _C = _Canvas.Add(40, 0, 10, 10);
            _Canvas.Add(60, 0, 10, 10);
            _Canvas.AddSelectedUnit(_B, true);
            _Canvas.AddSelectedUnit(_C, true);
            int _Counted = 0;
            _Canvas.UnitCountChanged += delegate { _Counted++; };

            _Canvas.RemoveUnit(_A);
            Assert.Equal(3, _Canvas.GetUnitCollection().Count);
            Assert.Equal(1, _Counted);

            // Removing the two selected units, B and C, raises three more events (1 to 4), empties
            // the selection and leaves an empty selected area.
            _Canvas.RemoveSelectedUnit();
            Assert.Single(_Canvas.GetUnitCollection());
            Assert.Empty(_Canvas.GetSelectedUnitCollection());
            Assert.Equal(RectangleF.Empty, _Canvas.GetSelectedArea());
            Assert.Equal(4, _Counted);

            _Canvas.RemoveAllUnit();
            Assert.Empty(_Canvas.GetUnitCollection());
            Assert.Equal(5, _Counted);
        }

        [Fact]
        public void ZOrderMovesAndStopsAtTheEnds()
        {
            var _Canvas = new TestCanvas();
            var _A = _Canvas.Add(0, 0, 10, 10);
            var _B = _Canvas.Add(0, 0, 10, 10);
            var _C = _Canvas.Add(0, 0, 10, 10);
            // The returned list is live, because the asserts read this same instance after each
            // call. The end of the list is the front, so true moves a unit one step toward the
            // end.
            var _List = _Canvas.GetUnitCollection();

            _Canvas.ChangeLevel(_A, true);
            Assert.Equal(new[] { _B, _A, _C }, _List);
            // B is already at the back and C at the front, so these two calls change nothing.
            _Canvas.ChangeLevel(_B, false);
            _Canvas.ChangeLevel(_C, true);
            Assert.Equal(new[] { _B, _A, _C }, _List);
            _Canvas.ChangeLevel(_C, false);
            Assert.Equal(new[] { _B, _C, _A }, _List);

            _Canvas.MoveToFront(_B);
            Assert.Equal(new[] { _C, _A, _B }, _List);
            _Canvas.MoveToBack(_A);
            Assert.Equal(new[] { _A, _C, _B }, _List);
        }

        [Fact]
        public void LookUps()
        {
            var _Canvas = new TestCanvas();
            var _Bottom = _Canvas.Add(100, 100, 50, 50, "key");
            var _Top = _Canvas.Add(120, 120, 50, 50, "KEY");
            _Bottom.CellList["c1"] = new Cell { Area = new RectangleF(100, 100, 10, 10) };

            // Both units hold (130, 130), and _Top, added later and on top, wins; (170, 130) lies
            // past _Top's right edge, 120 + 50 = 170, which is excluded.
            Assert.Same(_Top, _Canvas.GetHitTest(new PointF(130, 130)));
            Assert.Same(_Bottom, _Canvas.GetHitTest(new PointF(110, 110)));
            Assert.Null(_Canvas.GetHitTest(new PointF(170, 130)));

            // With false, keys are compared case-sensitively; with true, case is ignored and
            // matches come back in canvas order.
            Assert.Equal(new[] { _Bottom }, _Canvas.GetUnitByKey("key", false));
            Assert.Equal(new[] { _Bottom, _Top }, _Canvas.GetUnitByKey("Key", true));

            // Ignoring case, both units match "KEY", and the cell is found in _Bottom, the only
            // unit that holds a cell.
            Assert.Same(_Bottom.CellList["c1"], _Canvas.GetCellByKey("KEY", "C1", true));
            Assert.Null(_Canvas.GetCellByKey("KEY", "C1", false));

            // The area starts at the canvas origin, not at the units' top-left, and reaches 120 +
            // 50 = 170 on both axes.
            Assert.Equal(new RectangleF(0, 0, 170, 170), _Canvas.GetUnitArea());
        }

        [Fact]
        public void DrawAreaDrawsSelectionAndLockMarkOnlyWhenAsked()
        {
            var _Canvas = new TestCanvas(200, 100);
            var _Locked = _Canvas.Add(10, 10, 50, 50);
            var _Free = _Canvas.Add(100, 10, 50, 50);
            _Locked.Locked = true;
            _Free.Locked = true;
            int _Corner = Color.FromArgb(50, 50, 50).ToArgb(), _Mark = Color.FromArgb(255, 165, 0).ToArgb();

            _Canvas.AddSelectedUnit(_Locked);
            using (var _Bitmap = _Canvas.Draw())
            {
                // (57, 57) is just inside the bottom-right corner of the selected 10 to 60 unit,
                // where a handle is drawn, and (20, 20) carries the lock mark.
                Assert.Equal(_Corner, _Bitmap.GetPixel(57, 57).ToArgb());
                Assert.Equal(_Mark, _Bitmap.GetPixel(20, 20).ToArgb());
                // _Free is locked but not selected, so it shows only its fill.
                Assert.Equal(_Fill, _Bitmap.GetPixel(110, 20).ToArgb());
            }
            using (var _Bitmap = _Canvas.Draw(false))
            {
                Assert.Equal(_Fill, _Bitmap.GetPixel(57, 57).ToArgb());
                Assert.Equal(_Fill, _Bitmap.GetPixel(20, 20).ToArgb());
            }
            Assert.True(_Locked.Locked);

            // With ShowUnitStatus off, a selected locked unit shows no lock mark.
            _Canvas.ShowUnitStatus = false;
            using (var _Bitmap = _Canvas.Draw()) Assert.Equal(_Fill, _Bitmap.GetPixel(20, 20).ToArgb());
        }
    }
}
