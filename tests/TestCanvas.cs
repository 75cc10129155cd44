using System.Drawing;
using System.Windows.Forms;
using DraviNia.Unit;

namespace DraviNia.Tests
{
    /// <summary>
    /// A canvas whose mouse and paint handlers the tests can drive, as a window would.
    /// </summary>
    public class TestCanvas : Canvas
    {
        public TestCanvas(int pWidth = 400, int pHeight = 400)
        {
            Size = new Size(pWidth, pHeight);
        }

        public void PressAt(int pX, int pY)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, pX, pY, 0));
        }

        public void MoveTo(int pX, int pY)
        {
            OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, pX, pY, 0));
        }

        public void ReleaseAt(int pX, int pY)
        {
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, pX, pY, 0));
        }

        public void PaintInto(Graphics pGraphics)
        {
            OnPaint(new PaintEventArgs(pGraphics, new Rectangle(Point.Empty, Size)));
        }

        /// <summary>
        /// Adds a unit at the given place, not centred.
        /// </summary>
        public Drawing Add(float pX, float pY, float pWidth, float pHeight, string pKey = "")
        {
            var _Unit = new Drawing { CanvasKey = pKey, CanvasLocation = new PointF(pX, pY), CanvasSize = new SizeF(pWidth, pHeight) };
            AddUnit(_Unit, false);
            return _Unit;
        }

        /// <summary>
        /// Paints the canvas through DrawArea into a new bitmap.
        /// </summary>
        public Bitmap Draw(bool pDrawSelection = true)
        {
            var _Bitmap = new Bitmap(Width, Height);
            using (var _Graphics = Graphics.FromImage(_Bitmap))
            {
                DrawArea(_Graphics, new Rectangle(Point.Empty, Size), pDrawSelection);
            }
            return _Bitmap;
        }
    }
}
