/*
 * Checks canvas layers: their order, case-insensitive keys, which units belong to them, what
 * removing layers does to those units, and how a layer's Visible, DrawUnit and highlight settings
 * and DrawVisibleOnly shape painting.
 */
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace DraviNia.Tests
{
    public class LayerTests
    {
        [Fact]
        public void LayersOrderAndHoldUnits()
        {
            var _Canvas = new TestCanvas();
            var _L1 = new Canvas.CanvasLayer("one");
            var _L2 = new Canvas.CanvasLayer("two");
            _Canvas.AddLayer(_L1);
            _Canvas.AddLayer(_L2);
            var _OnL1 = _Canvas.Add(0, 0, 10, 10);
            var _OnL2 = _Canvas.Add(0, 0, 10, 10);
            var _Free = _Canvas.Add(0, 0, 10, 10);
            // The upper-cased key still ties the unit to _L1, since layer keys are matched
            // ignoring case.
            _OnL1.LayerKey = _L1.Key.ToUpper();
            _OnL2.LayerKey = _L2.Key;
            _Canvas.AddSelectedUnit(_OnL2);

            Assert.Equal(new[] { _L1 }, _Canvas.GetLayer(_L1.Key.ToUpper()));
            // True moves _L1 one step toward the end; once it is at the end, a second call changes
            // nothing.
            _Canvas.ChangeLayerLevel(_L1, true);
            Assert.Equal(new[] { _L2, _L1 }, _Canvas.GetLayer());
            _Canvas.ChangeLayerLevel(_L1, true);
            Assert.Equal(new[] { _L2, _L1 }, _Canvas.GetLayer());

            Assert.Equal(new[] { _OnL1 }, _Canvas.GetUnitCollection(_L1.Key, false));
            // With true as the third argument, only _Free, which has no layer, comes back; with ""
            // and true, only the selected _OnL2 comes back.
            Assert.Equal(new[] { _Free }, _Canvas.GetUnitCollection(_L1.Key, false, true));
            Assert.Equal(new[] { _OnL2 }, _Canvas.GetUnitCollection("", true));

            // Removing a layer with false keeps its units and clears their LayerKey.
            _Canvas.RemoveLayer(_L1, false);
            Assert.Equal("", _OnL1.LayerKey);
            Assert.Equal(3, _Canvas.GetUnitCollection().Count);

            // With true, the units still on a layer go too: _OnL2 is removed, while _OnL1 and
            // _Free stay.
            _Canvas.ClearLayer(true);
            Assert.Empty(_Canvas.GetLayer());
            Assert.Equal(new[] { _OnL1, _Free }, _Canvas.GetUnitCollection());
        }

        [Fact]
        public void PaintingHonoursVisibleDrawUnitAndHighlight()
        {
            var _Canvas = new TestCanvas(200, 50);
            // Each unit is 40 wide at x 0, 50 and 100, one per layer. The second layer's false
            // stops it drawing its unit, and the third's two trues draw the unit highlighted.
            var _Layers = new[] { new Canvas.CanvasLayer("hidden") { Visible = false }, new Canvas.CanvasLayer("host", Canvas.LayerType.Default, false), new Canvas.CanvasLayer("lit", Canvas.LayerType.Default, true, true) };
            for (int _Index = 0; _Index < 3; _Index++)
            {
                _Canvas.AddLayer(_Layers[_Index]);
                _Canvas.Add(_Index * 50, 0, 40, 40).LayerKey = _Layers[_Index].Key;
            }

            using (var _Bitmap = _Canvas.Draw())
            {
                // The hidden layer's unit and the undrawn unit, even at its border corner (50, 0),
                // leave the background white, while the highlighted unit is red.
                Assert.Equal(Color.White.ToArgb(), _Bitmap.GetPixel(20, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), _Bitmap.GetPixel(70, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), _Bitmap.GetPixel(50, 0).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), _Bitmap.GetPixel(120, 20).ToArgb());
            }
        }

        [Fact]
        public void DrawVisibleOnlyCullsOnlyDefaultLayers()
        {
            var _Canvas = new TestCanvas();
            var _Default = new Canvas.CanvasLayer("default");
            var _Mask = new Canvas.CanvasLayer("mask", Canvas.LayerType.ClippingMask);
            _Canvas.AddLayer(_Default);
            _Canvas.AddLayer(_Mask);
            _Canvas.Add(100, 100, 10, 10);
            _Canvas.Add(100, 100, 10, 10).LayerKey = _Default.Key;
            var _Masked = _Canvas.Add(100, 100, 10, 10);
            _Masked.LayerKey = _Mask.Key;
            var _Drawn = new List<Unit.Drawing>();
            _Canvas.ItemBeforeDrawing += (s, e) => _Drawn.Add(e.Drawing);
            // All three units lie at (100, 100), outside the 50 by 50 area drawn below.
            _Canvas.DrawVisibleOnly = true;

            using (var _Bitmap = new Bitmap(50, 50))
            using (var _Graphics = Graphics.FromImage(_Bitmap))
            {
                _Canvas.DrawArea(_Graphics, new Rectangle(0, 0, 50, 50));
            }

            // Only the clipping-mask unit reaches ItemBeforeDrawing; the unit with no layer and
            // the Default-layer unit are culled.
            Assert.Equal(new[] { _Masked }, _Drawn);
        }
    }
}
