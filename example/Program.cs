/*
 * Opens an 800 by 600 window filled by one Canvas, adds a layer, and places three units on it: one
 * split into four outlined cells, one locked, and one drawn on the layer. The canvas paints
 * nothing until the window has been shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DraviNia.Unit;

namespace DraviNia.Example
{
    /// <summary>
    /// 範例：一個放了Canvas的視窗，加入一個Layer和幾個單元
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            var _Form = new Form { Text = "DraviNia Canvas", ClientSize = new Size(800, 600) };
            var _Canvas = new Canvas { Dock = DockStyle.Fill };
            _Form.Controls.Add(_Canvas);

            var _Layer = new Canvas.CanvasLayer("Layer 1", Canvas.LayerType.Default, true, true);
            _Canvas.AddLayer(_Layer);

            // The four 60-wide cells start at x 40, 100, 160 and 220, so they tile the unit's 240
            // by 120 area exactly, in canvas coordinates.
            var _Cells = new Drawing { CanvasKey = "Cells", CanvasLocation = new PointF(40, 40), CanvasSize = new SizeF(240, 120), ShowCellDetail = true };
            for (int _Index = 0; _Index < 4; _Index++)
            {
                _Cells.CellList["C" + _Index] = new Cell { Area = new RectangleF(40 + _Index * 60, 40, 60, 120) };
            }
            // With false the unit keeps the location it was given, whereas a plain AddUnit call
            // centres it, as CanvasTests shows.
            _Canvas.AddUnit(_Cells, false);
            _Canvas.AddUnit(new Drawing { CanvasKey = "Locked", CanvasLocation = new PointF(360, 60), CanvasSize = new SizeF(160, 100), Locked = true }, false);
            _Canvas.AddUnit(new Drawing { CanvasKey = "Layer", CanvasLocation = new PointF(120, 260), CanvasSize = new SizeF(200, 150), LayerKey = _Layer.Key }, false);

            // The host's part: the canvas paints only once the window is ready.
            _Form.Shown += delegate
            {
                DraviNia.Main.IsReady = true;
                _Canvas.Invalidate();
            };
            Application.Run(_Form);
        }
    }
}
