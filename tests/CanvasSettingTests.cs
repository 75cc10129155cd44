/*
 * Checks two Canvas.CanvasSetting rules: the background image is drawn at its X, Y and Scale, and
 * a fresh setting's LegendPoint counts as its default.
 */
using System.ComponentModel;
using System.Drawing;
using Xunit;

namespace DraviNia.Tests
{
    public class CanvasSettingTests
    {
        [Fact]
        public void BackgroundImageIsDrawnAtItsPlaceAndScale()
        {
            var _Canvas = new Canvas { Size = new Size(300, 200) };
            // With the background off, unpainted pixels stay transparent, so only the image's
            // pixels are opaque.
            _Canvas.SetCanvasDrawBackground(false);
            using (var _Image = new Bitmap(200, 100))
            using (var _Bitmap = new Bitmap(300, 200))
            using (var _Graphics = Graphics.FromImage(_Bitmap))
            {
                using (var _ImageGraphics = Graphics.FromImage(_Image)) _ImageGraphics.Clear(Color.Blue);
                _Canvas.Setting.CanvasBackgroundImage = _Image;
                _Canvas.Setting.CanvasBackgroundImageX = 10;
                _Canvas.Setting.CanvasBackgroundImageY = 20;
                // At half scale the 200 by 100 image covers x 10 to 110 and y 20 to 70; the checks
                // below probe just inside and just outside those edges.
                _Canvas.Setting.CanvasBackgroundImageScale = 0.5f;

                _Canvas.DrawArea(_Graphics, new Rectangle(0, 0, 300, 200));

                Assert.Equal(Color.Blue.ToArgb(), _Bitmap.GetPixel(10, 20).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), _Bitmap.GetPixel(108, 68).ToArgb());
                Assert.Equal(0, _Bitmap.GetPixel(9, 20).A);
                Assert.Equal(0, _Bitmap.GetPixel(111, 40).A);
                Assert.Equal(0, _Bitmap.GetPixel(50, 71).A);
            }
        }

        [Fact]
        public void FreshLegendPointIsAtItsDefault()
        {
            var _Setting = new Canvas.CanvasSetting();
            var _Property = TypeDescriptor.GetProperties(_Setting)["LegendPoint"];

            // A false result means the value is treated as the property's default and would not be
            // persisted.
            Assert.False(_Property.ShouldSerializeValue(_Setting));
        }
    }
}
