using System.Drawing;
using System.Windows.Forms;
using DraviNia;
using DraviNia.Unit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraviNia.Tests
{
    public class CanvasTests
    {
        [Fact]
        public void AddUnitCentresAndDrawAreaPaintsIt()
        {
            Main.IsReady = true;
            var _Canvas = new Canvas { Size = new Size(300, 200) };
            var _Unit = new Drawing { CanvasSize = new SizeF(100, 50) };
            _Canvas.AddUnit(_Unit);
            Assert.Equal(new PointF(100, 75), _Unit.CanvasLocation);

            using (var _Bitmap = new Bitmap(300, 200))
            using (var _Graphics = Graphics.FromImage(_Bitmap))
            {
                _Canvas.DrawArea(_Graphics, new Rectangle(0, 0, 300, 200));
                Assert.Equal(Color.White.ToArgb(), _Bitmap.GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.LightSteelBlue.ToArgb(), _Bitmap.GetPixel(150, 100).ToArgb());
            }
        }
    }
}
