using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DraviNia.Unit
{
    /// <summary>
    /// 排料圖上的單元
    /// </summary>
    [Serializable]
    public class Drawing
    {
        private static readonly Color _FillColor = Color.LightSteelBlue;
        private static readonly Color _BorderColor = Color.DimGray;
        private static readonly Color _CellColor = Color.SteelBlue;

        private PointF _CanvasLocation = PointF.Empty;
        private SizeF _CanvasSize = SizeF.Empty;
        /// <summary>
        /// Keyed by cell key; Copy replaces it with a list of new cells.
        /// </summary>
        private Dictionary<string, Cell> _CellList = new Dictionary<string, Cell>();

        /// <summary>
        /// Need not be unique; GetUnitByKey and GetCellByKey search by it.
        /// </summary>
        public string CanvasKey { get; set; } = "";
        /// <summary>
        /// Key of the CanvasLayer the unit is drawn on; "" for no layer.
        /// </summary>
        public string LayerKey { get; set; } = "";
        public bool CanvasAllowSelect { get; set; } = true;
        /// <summary>
        /// Draws each cell's outline, and in select-only mode shows the hand cursor only over a
        /// cell.
        /// </summary>
        public bool ShowCellDetail { get; set; }
        /// <summary>
        /// A locked unit stays selectable but is neither moved nor resized by the mouse.
        /// </summary>
        public bool Locked { get; set; }
        /// <summary>
        /// Resizing a single selected unit keeps its aspect ratio.
        /// </summary>
        public bool KeepProportion { get; set; }
        /// <summary>
        /// Drawn inside the unit less its Padding; null draws no image.
        /// </summary>
        public Image CanvasBackgroundImage { get; set; }
        public System.Windows.Forms.Padding Padding { get; set; }
        public Dictionary<string, Cell> CellList
        {
            get
            {
                return _CellList;
            }
        }

        /// <summary>
        /// Top-left on the canvas. The cells move by the same distance.
        /// </summary>
        public PointF CanvasLocation
        {
            get
            {
                return _CanvasLocation;
            }
            set
            {
                foreach (var _Cell in _CellList.Values)
                {
                    _Cell.Area = new RectangleF(_Cell.Area.X + value.X - _CanvasLocation.X, _Cell.Area.Y + value.Y - _CanvasLocation.Y, _Cell.Area.Width, _Cell.Area.Height);
                }
                _CanvasLocation = value;
            }
        }
        /// <summary>
        /// The cells scale with the unit about its top-left. While a side is 0 there is nothing
        /// to scale from, so the cells keep that side.
        /// </summary>
        public SizeF CanvasSize
        {
            get
            {
                return _CanvasSize;
            }
            set
            {
                var _ScaleX = _CanvasSize.Width == 0 ? 1 : value.Width / _CanvasSize.Width;
                var _ScaleY = _CanvasSize.Height == 0 ? 1 : value.Height / _CanvasSize.Height;
                foreach (var _Cell in _CellList.Values)
                {
                    _Cell.Area = new RectangleF(_CanvasLocation.X + (_Cell.Area.X - _CanvasLocation.X) * _ScaleX, _CanvasLocation.Y + (_Cell.Area.Y - _CanvasLocation.Y) * _ScaleY, _Cell.Area.Width * _ScaleX, _Cell.Area.Height * _ScaleY);
                }
                _CanvasSize = value;
            }
        }
        public RectangleF CanvasArea
        {
            get
            {
                return new RectangleF(_CanvasLocation, _CanvasSize);
            }
        }

        /// <summary>
        /// 單元在Canvas上實際佔用的範圍
        /// </summary>
        public RectangleF GetActualArea()
        {
            return this.CanvasArea;
        }

        /// <summary>
        /// 找出指定位置的格子，沒有則回傳null
        /// </summary>
        /// <param name="pPoint"></param>
        /// <param name="pCanvasPoint">true: pPoint is in canvas coordinates; false: relative to the unit's top-left</param>
        public Cell GetCellInfoHitTest(Point pPoint, bool pCanvasPoint)
        {
            PointF _Point = pCanvasPoint ? pPoint : new PointF(pPoint.X + _CanvasLocation.X, pPoint.Y + _CanvasLocation.Y);

            return _CellList.Values.FirstOrDefault(_Cell => _Cell.Area.Contains(_Point));
        }

        /// <summary>
        /// 繪製單元到指定範圍
        /// </summary>
        /// <param name="pGraphics"></param>
        /// <param name="pArea">Where the unit is drawn; the cells keep their place relative to it</param>
        /// <param name="pOffset">Shifts the whole drawing</param>
        /// <param name="pImage">Drawn inside pArea less pPadding; null draws no image</param>
        /// <param name="pPadding"></param>
        /// <param name="pLayer">null for a unit without a layer</param>
        public void DrawArea(Graphics pGraphics, RectangleF pArea, Point pOffset, Image pImage, System.Windows.Forms.Padding pPadding, Canvas.CanvasLayer pLayer)
        {
            // A hidden layer shows nothing of its units.
            if (pLayer != null && !pLayer.Visible) return;

            var _Area = pArea;
            _Area.Offset(pOffset);

            // Without DrawUnit the host draws the unit itself through ItemBeforeDrawing and
            // ItemAfterDrawing.
            if (pLayer == null || pLayer.DrawUnit)
            {
                using (var _Brush = new SolidBrush(pLayer != null && pLayer.HighlightUnit ? pLayer.HighlightColor : _FillColor))
                {
                    pGraphics.FillRectangle(_Brush, _Area);
                }
                if (pImage != null)
                {
                    pGraphics.DrawImage(pImage, new RectangleF(_Area.X + pPadding.Left, _Area.Y + pPadding.Top, _Area.Width - pPadding.Horizontal, _Area.Height - pPadding.Vertical));
                }
                using (var _Pen = new Pen(_BorderColor))
                {
                    pGraphics.DrawRectangle(_Pen, _Area.X, _Area.Y, _Area.Width - 1, _Area.Height - 1);
                }
            }

            if (this.ShowCellDetail)
            {
                using (var _Pen = new Pen(_CellColor))
                {
                    foreach (var _Cell in _CellList.Values)
                    {
                        pGraphics.DrawRectangle(_Pen, _Cell.Area.X - _CanvasLocation.X + _Area.X, _Cell.Area.Y - _CanvasLocation.Y + _Area.Y, _Cell.Area.Width - 1, _Cell.Area.Height - 1);
                    }
                }
            }
        }

        /// <summary>
        /// 複製單元，格子也一併複製
        /// </summary>
        public Drawing Copy()
        {
            var _Copy = (Drawing)this.MemberwiseClone();
            _Copy._CellList = _CellList.ToDictionary(_Cell => _Cell.Key, _Cell => new Cell { Area = _Cell.Value.Area });

            return _Copy;
        }
    }
}
