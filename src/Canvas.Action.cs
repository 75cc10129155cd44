/*
 * Implements the editing behaviour of the canvas control. It keeps an ordered list of drawings
 * whose order is the stacking order, a separate list of selected drawings, and a list of layers.
 * MouseDown, MouseMove and MouseUp share state flags and use them to select, rubber-band select,
 * move, resize through eight handles, or drag the whole control inside its parent, depending on
 * the mode. After each change the selection box is recomputed and a repaint requested. Painting
 * walks the layers, then the layerless drawings, then overlays the selection marks, and events
 * tell listeners about selection, count, size and location changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;

namespace DraviNia
{
    /// <summary>
    /// 排料圖的Canvas
    /// </summary>
    public partial class Canvas : UserControl
    {
        #region Variable               
        /// <summary>
        /// Drawing list in stacking order: within each paint group index 0 is drawn first and sits
        /// at the bottom, and the last entry is on top, which is why hit tests walk a reversed copy
        /// and MoveToFront appends.
        /// </summary>
        private List<Unit.Drawing> _DrawingCollection = new List<Unit.Drawing>();
        /// <summary>
        /// Selected drawings in the order they were picked, normally a subset of the drawing list;
        /// when two or more are selected the first entry gets the stronger outline in DrawArea.
        /// </summary>
        private List<Unit.Drawing> _SelectedDrawingCollection = new List<Unit.Drawing>();

        /// <summary>
        /// Layers in paint order: DrawArea paints each layer's drawings in this list's order before
        /// the drawings that have no LayerKey.
        /// </summary>
        private List<CanvasLayer> _LayerCollection = new List<CanvasLayer>();

        /// <summary>
        /// Bounding box of the selection plus _SelectGapSize on each side; RectangleF.Empty means
        /// nothing is selected, and GetNodeDirection then reports no handle.
        /// </summary>
        private RectangleF _SelectedArea = Rectangle.Empty;
        /// <summary>
        /// True from a design-mode press until release; MouseMove only moves or resizes while it is
        /// set, and DrawArea shows the rubber band only while it is set.
        /// </summary>
        private bool _MouseDown = false;
        /// <summary>
        /// Set at press time when the pointer hits one of the eight handles; _SizingDirection then
        /// stays fixed for the whole drag.
        /// </summary>
        private bool _Sizing = false;
        private Direction _SizingDirection = Direction.None;

        /// <summary>
        /// Last pointer position of the current drag; a move shifts the drawings by the difference
        /// and then stores the new position, so offsets are per mouse-move step rather than from
        /// the original press.
        /// </summary>
        private PointF _DownPoint = Point.Empty;
        /// <summary>
        /// Rubber-band rectangle in canvas coordinates, rebuilt on every move while _DownSelecting
        /// is set and reset to empty at the start of every move.
        /// </summary>
        private RectangleF _DownPointRect = Rectangle.Empty;

        private Color _SelectionColor;
        private Color _SelectionCornerColor;

        /// <summary>
        /// Set when a design-mode press left nothing selected; the following moves then do
        /// rubber-band selection instead of moving drawings.
        /// </summary>
        private bool _DownSelecting = false;

        /// <summary>
        /// Margin added around the selection box by GetSelectedAreaRect and taken off again before
        /// a multi-selection resize; with 0 the box hugs the drawings.
        /// </summary>
        private int _SelectGapSize = 0;

        //鎖定整個Canvas移動
        private bool _ControlMovingMode = false;
        /// <summary>
        /// In control-moving mode a press stores its point in _ControlMovingLocation, and moves
        /// shift the control's Location until release clears this flag.
        /// </summary>
        private bool _ControlMovingMouseDown = false;
        private Point _ControlMovingLocation = new Point();

        /// <summary>
        /// Smallest width and height a drawing may have, enforced when a drawing is added and when
        /// a resize would shrink it further.
        /// </summary>
        private Size _UnitMinSize = new Size(1, 1);

        private bool _ShowUnitStatus = true;

        /// <summary>
        /// When true, DrawAreaUnit skips drawings outside the paint clip rectangle, but only those
        /// without a layer or on Default-type layers.
        /// </summary>
        private bool _DrawVisibleOnly;

        /// <summary>
        /// Tiled texture painted under everything when CanvasDrawBackground is on; it is created
        /// once and reused for every paint.
        /// </summary>
        private TextureBrush _BackgroundBrush = new TextureBrush(Properties.Resources.backwhite_48);

        #endregion

        #region Create And Destroy
        public bool DrawVisibleOnly {
			get {
				return _DrawVisibleOnly;
			}
			set {
				_DrawVisibleOnly = value;
			}
		}
        /// <summary>
        /// 初始化Canvas
        /// </summary>
        public Canvas()
        {
            InitializeComponent();

            //Optimize double buffered drawing to reduce flicker.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.Selectable, false);

            #region init setting
            // These go through wrapper properties into Setting, so they overwrite whatever that
            // CanvasSetting instance held; DefaultCursor matters because GetDefaultCursor returns
            // it outside control-moving mode.
            this.CanvasBackgroundImageScale = 1;
            this.CanvasBackgroundImage = null;
            this.CanvasMode = Mode.Design;
            this.CanvasDrawBackground = true;
            this.CanvasBackgroundImageX = 0;
            this.CanvasBackgroundImageY = 0;
            this.CanvasBackgroundColor = Color.Transparent;
            this.DrawVisibleOnly = false;
            this.SelectionColor = Color.FromArgb(50, 50, 50);
            this.SelectionCornerColor = Color.FromArgb(50, 50, 50);
            this.ShowUnitStatus = true;
            this.DefaultCursor = Cursors.Default;
            #endregion
        }
        /// <summary>
        /// 設定是否繪製背景
        /// </summary>
        /// <param name="pEnabled"></param>
        public void SetCanvasDrawBackground(bool pEnabled)
        {
            this.CanvasDrawBackground = pEnabled;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 新增一張
        /// </summary>
        /// <param name="pUnit"></param>
        /// <param name="pPlaceCenter"></param>
        public void AddUnit(Unit.Drawing pUnit, bool pPlaceCenter = true, bool pSelected = false)
        {
            //Adjust Unit to fit within the minimum limits
            if (pUnit.CanvasSize.Width < _UnitMinSize.Width) pUnit.CanvasSize = new SizeF(_UnitMinSize.Width, pUnit.CanvasSize.Height);
            if (pUnit.CanvasSize.Height < _UnitMinSize.Height) pUnit.CanvasSize = new SizeF(pUnit.CanvasSize.Width, _UnitMinSize.Height);

            // Centering uses the control's own size, not the visible part of the parent: a 354×292
            // canvas and a 100×50 drawing give location (127, 121), rounded to whole pixels.
            if (pPlaceCenter)
            {
                pUnit.CanvasLocation = Point.Round(new PointF((this.Width - pUnit.CanvasArea.Width) / 2, (this.Height - pUnit.CanvasArea.Height) / 2));
            }
            _DrawingCollection.Add(pUnit);

            // ClearSelected(true) stays silent, then AddSelectedUnit refreshes the selection box
            // and raises UnitSelected and UnitCountChanged, so with pSelected true listeners
            // receive UnitCountChanged twice.
            if (pSelected)
            {
                this.ClearSelected(true);
                this.AddSelectedUnit(pUnit);
            }

            this.UnitCountChanged(this, new EventArgs());
        }

        /// <summary>
        /// 解除所選項目
        /// </summary>
        public void ClearSelected(bool pNoEvent = false)
        {
            // Leaves _SelectedArea and the screen untouched; callers that want the handles gone
            // must also call RefreshSelectedArea.
            _SelectedDrawingCollection.Clear();

            if (!pNoEvent) this.UnitSelected(this, new EventArgs());
        }

        /// <summary>
        /// 選取一張
        /// </summary>
        /// <param name="pUnit"></param>
        /// <param name="pNoEvent"></param>
        public void AddSelectedUnit(Unit.Drawing pUnit, bool pNoEvent = false)
        {
            // Drawings not on this canvas and drawings already selected are ignored, with no event
            // raised.
            if (this._DrawingCollection.Contains(pUnit))
            {
                if (!this._SelectedDrawingCollection.Contains(pUnit))
                {
                    this._SelectedDrawingCollection.Add(pUnit);

                    // With pNoEvent the selection box is not recomputed either, so a caller adding
                    // several drawings silently must call RefreshSelectedArea afterwards or the
                    // handles keep the old bounds.
                    if (!pNoEvent)
                    {
                        this.RefreshSelectedArea();
                        this.UnitSelected(this, new EventArgs());
                        this.UnitCountChanged(this, new EventArgs());
                    }
                }
            }
        }
        /// <summary>
        /// 移除所有排程單
        /// </summary>
        public void RemoveAllUnit()
        {
            // Raises only UnitCountChanged; no repaint or UnitSelected is issued, and
            // _SelectedArea keeps its last value until RefreshSelectedArea runs.
            _DrawingCollection.Clear();
            _SelectedDrawingCollection.Clear();

            this.UnitCountChanged(this, new EventArgs());
        }
        /// <summary>
        /// 移除一個排程單
        /// </summary>
        /// <param name="pUnit"></param>
        public void RemoveUnit(Unit.Drawing pUnit)
        {
            // Both removals tolerate a drawing that is absent, and UnitCountChanged is raised
            // either way.
            if (_DrawingCollection.Contains(pUnit)) _DrawingCollection.Remove(pUnit);
            if (_SelectedDrawingCollection.Contains(pUnit)) _SelectedDrawingCollection.Remove(pUnit);

            this.UnitCountChanged(this, new EventArgs());
        }
        /// <summary>
        /// 移除所選項目
        /// </summary>
        public void RemoveSelectedUnit()
        {
            // Iterates a copy because RemoveUnit removes each drawing from the very selection list
            // being walked; listeners get UnitCountChanged once per removed drawing and once more
            // at the end.
            _SelectedDrawingCollection.ToList().ForEach(delegate (Unit.Drawing _Unit)
            {
                this.RemoveUnit(_Unit);
            });

            this.RefreshSelectedArea();

            this.UnitCountChanged(this, new EventArgs());
        }
        /// <summary>
        /// 將選取重到最上層
        /// </summary>
        public void MoveToFront(Unit.Drawing pUnit)
        {
            // RemoveUnit also drops the drawing from the selection and raises UnitCountChanged;
            // only the drawing list gets it back, now as the last entry, so it paints and
            // hit-tests on top.
            if (_DrawingCollection.Contains(pUnit))
            {
                RemoveUnit(pUnit);
                _DrawingCollection.Add(pUnit);
            }
        }
        /// <summary>
        /// 將選取重到最下層
        /// </summary>
        public void MoveToBack(Unit.Drawing pUnit)
        {
            // Same steps as MoveToFront, but reinserting at index 0 puts the drawing at the bottom
            // of the stack.
            if (_DrawingCollection.Contains(pUnit))
            {
                RemoveUnit(pUnit);
                _DrawingCollection.Insert(0, pUnit);
            }
        }
        /// <summary>
        /// 變更層級，上到頂或是下到底不做任何變更
        /// </summary>
        /// <param name="pUnit"></param>
        /// <param name="pIsUp"></param>
        public void ChangeLevel(Unit.Drawing pUnit, bool pIsUp)
        {
            // Moves one step in the stacking order. With [A, B, C], ChangeLevel(A, true) goes from
            // index 0 to 1, removal leaves [B, C] and insertion at 1 gives [B, A, C]; C cannot go
            // up and A cannot go down, so those calls change nothing.
            if (_DrawingCollection.Contains(pUnit))
            {
                var _OriIndex = _DrawingCollection.IndexOf(pUnit);
                var _NewIndex = _OriIndex;

                if (pIsUp)
                {
                    //上移一層
                    if (_NewIndex < _DrawingCollection.Count - 1)
                    {
                        _NewIndex += 1;
                    }
                }
                else
                {
                    //下移一層
                    if (_NewIndex > 0)
                    {
                        _NewIndex -= 1;
                    }
                }
                if (_NewIndex != _OriIndex)
                {
                    // Inserting at the new index after removal lands exactly one slot away in both
                    // directions, because removal only shifts the entries after the old index.
                    RemoveUnit(pUnit);
                    _DrawingCollection.Insert(_NewIndex, pUnit);
                }
            }
        }
        /// <summary>
        /// 變更Layer層級，上到頂或是下到底不做任何變更
        /// </summary>
        /// <param name="pLayer"></param>
        /// <param name="pIsUp"></param>
        public void ChangeLayerLevel(CanvasLayer pLayer, bool pIsUp)
        {
            // Same one-step reorder for layers, but it removes from the layer list directly, so no
            // drawing, selection or event is involved.
            if (_LayerCollection.Contains(pLayer))
            {
                var _OriIndex = _LayerCollection.IndexOf(pLayer);
                var _NewIndex = _OriIndex;

                if (pIsUp)
                {
                    //上移一層
                    if (_NewIndex < _LayerCollection.Count - 1)
                    {
                        _NewIndex += 1;
                    }
                }
                else
                {
                    //下移一層
                    if (_NewIndex > 0)
                    {
                        _NewIndex -= 1;
                    }
                }
                if (_NewIndex != _OriIndex)
                {
                    _LayerCollection.Remove(pLayer);
                    _LayerCollection.Insert(_NewIndex, pLayer);
                }
            }
        }
        /// <summary>
        /// See CanvasLayer
        /// </summary>
        public List<CanvasLayer> GetLayer(string pLayerKey = "")
        {
            // An empty or null key returns every layer; any other key matches ignoring case. The
            // result is a new list.
            var _LayerList = _LayerCollection.Where(_Layer => string.IsNullOrEmpty(pLayerKey) || string.Compare(pLayerKey, _Layer.Key, true) == 0);
            return _LayerList.ToList();
        }
        /// <summary>
        /// See CanvasLayer
        /// </summary>
        public void ClearLayer(bool pDeleteUnits)
        {
            // Works on the list returned by GetLayer because RemoveLayer removes entries from
            // _LayerCollection during the loop.
            var _LayerList = this.GetLayer();

            _LayerList.ForEach(delegate (CanvasLayer _Layer)
            {
                this.RemoveLayer(_Layer, pDeleteUnits);
            });
        }
        /// <summary>
        /// See CanvasLayer
        /// </summary>
        public void AddLayer(CanvasLayer pLayer)
        {
            _LayerCollection.Add(pLayer);
        }
        /// <summary>
        /// See CanvasLayer
        /// </summary>
        public void RemoveLayer(CanvasLayer pLayer, bool pDeleteUnits)
        {
            if (_LayerCollection.Contains(pLayer))
            {
                // The layer's drawings are gathered into their own list first, so RemoveUnit can
                // change the drawing list during the loop. A kept drawing with a cleared LayerKey
                // moves into the layerless group that DrawArea paints last. If the layer's Key
                // were empty, this filter would gather every drawing.
                var _UnitCollection = this.GetUnitCollection(pLayer.Key, false, false);
                _UnitCollection.ForEach(delegate (Unit.Drawing _Unit)
                {
                    _Unit.LayerKey = "";
                    //要求刪除時全刪，否則只把LayerKey改成""即可返回無Layer模式
                    if (pDeleteUnits)
                    {
                        this.RemoveUnit(_Unit);
                    }
                });

                _LayerCollection.Remove(pLayer);
            }
        }
        /// <summary>
        /// 獲取繪圖板內的所有排程單所佔的區域，最小左上座標為x軸負數/y軸負數，所以切換背景的時候前方寬度需要將座標歸0
        /// </summary>
        /// <returns></returns>
        public RectangleF GetUnitArea()
        {
            // Starts from an empty rectangle at the origin and RectangleF.Union keeps the origin
            // inside, so the result always reaches (0, 0): one drawing at (10, 10) sized 5×5
            // yields (0, 0, 15, 15), and drawings at negative coordinates stretch it left or up.
            RectangleF _Area = new RectangleF();
            _DrawingCollection.ForEach(delegate (Unit.Drawing _Unit)
            {
                _Area = RectangleF.Union(_Area, _Unit.GetActualArea());
            });

            return _Area;
        }
        /// <summary>
        /// 獲取繪圖板內的所有工單集合
        /// </summary>
        /// <returns></returns>
        public List<Unit.Drawing> GetUnitCollection()
        {
            // Returns the live list, not a copy: adding or removing through it bypasses the events
            // and selection upkeep of AddUnit and RemoveUnit.
            return _DrawingCollection;
        }
        /// <summary>
        /// 獲取繪圖板已勾選的工單集合
        /// </summary>
        /// <returns></returns>
        public List<Unit.Drawing> GetSelectedUnitCollection()
        {
            // Returns a new list, so callers may change it without touching the selection.
            return _SelectedDrawingCollection.ToList();
        }
        /// <summary>
        /// 獲取繪圖板已勾選的工單集合，已照加入順序排序
        /// </summary>
        /// <returns></returns>
        public List<Unit.Drawing> GetSortedSelectedUnitCollection()
        {
            // Keys each selected drawing by its index in the drawing list and sorts the keys
            // numerically, so the result follows stacking order, bottom first, whatever the order
            // of selection. A selected drawing missing from the drawing list gets index -1; all
            // such share one key, so only the last of them remains.
            Dictionary<string, Unit.Drawing> _SortedSelectedList = new Dictionary<string, Unit.Drawing>();
            _SelectedDrawingCollection.ForEach(delegate (Unit.Drawing _Unit)
            {
                var _Index = _DrawingCollection.IndexOf(_Unit);
                _SortedSelectedList[_Index.ToString()] = _Unit;
            });

            var _ResultCollection = _SortedSelectedList.OrderBy(_Pair => int.Parse(_Pair.Key)).Select(_Pair => _Pair.Value);
            return _ResultCollection.ToList();
        }

        /// <summary>
        /// 依照指定的Layer來獲取繪圖板工單集合，pNoLayerOnly為true時只取沒有Layer的工單
        /// </summary>
        /// <returns></returns>
        public List<Unit.Drawing> GetUnitCollection(string pLayerKey, bool pSelectedOnly, bool pNoLayerOnly = false)
        {
            var _List = new List<Unit.Drawing>();
            IEnumerable<Unit.Drawing> _Temp;
            // With pNoLayerOnly the key is ignored and only drawings with a null or empty LayerKey
            // are returned; otherwise an empty key matches every drawing and any other key matches
            // ignoring case. pSelectedOnly further limits the result to the selection, and order
            // follows the drawing list.
            if (pNoLayerOnly)
            {
                _Temp = _DrawingCollection.Where(_Item => string.IsNullOrEmpty(_Item.LayerKey));
                if (pSelectedOnly) _Temp = _Temp.Where(_Unit => this._SelectedDrawingCollection.Contains(_Unit));
                _List.AddRange(_Temp.ToArray());
            }
            else
            {
                _Temp = _DrawingCollection.Where(_Item => string.IsNullOrEmpty(pLayerKey) || string.Compare(pLayerKey, _Item.LayerKey, true) == 0);
                if (pSelectedOnly) _Temp = _Temp.Where(_Unit => this._SelectedDrawingCollection.Contains(_Unit));
                _List.AddRange(_Temp.ToArray());
            }

            return _List;
        }

        /// <summary>
        /// 重新設定已選擇的範圍
        /// </summary>
        public void RefreshSelectedArea()
        {
            // Called after selection or geometry changes so the handles follow the drawings; it
            // also requests a repaint covering all drawings.
            _SelectedArea = GetSelectedAreaRect(_SelectedDrawingCollection);

            this.InvalidateOptimized();
        }

        /// <summary>
        /// 獲取已選擇的範圍
        /// </summary>
        /// <returns></returns>
        public RectangleF GetSelectedArea()
        {
            return _SelectedArea;
        }
        #endregion

        #region Private Method               
        #region 刷新範圍判斷計算區
        /// <summary>
        /// 獲取重繪整個Canvas的範圍
        /// </summary>
        /// <returns></returns>
        private RectangleF GetRedrawArea()
        {
            return this.GetRedrawArea(RectangleF.Empty);
        }
        private RectangleF GetRedrawArea(RectangleF pDefault)
        {
            var _Area = pDefault;
            // When there is no parent, or the canvas fits the parent in width or in height, the
            // default comes back unchanged. Otherwise the result is the part of the canvas showing
            // through the parent: Location (-200, -100) inside an 800×600 parent gives (200, 100,
            // 800, 600).
            if (this.Parent == null || this.Width <= this.Parent.Width || this.Height <= this.Parent.Height)
            {
                //* 不看場景移動，重繪整個畫面
                //* 有可能外部改變了BackgroundImage和BackgroundImageLayout，導致重繪需求，所以直接更新整個Canvas
            }
            else
            {
                _Area = new RectangleF(this.Location.X * -1, this.Location.Y * -1, this.Parent.Width, this.Parent.Height);
            }

            return _Area;
        }

        private Region GetRedrawAreaUnitOnly(bool pSelectOnly)
        {
            var _Region = new Region();
            // Each drawing's actual area grows by 50 on every side, so an area (10, 20, 100, 40)
            // contributes (-40, -30, 200, 140); pSelectOnly limits this to the selected drawings.
            if (pSelectOnly)
            {
                _SelectedDrawingCollection.ForEach(delegate (Unit.Drawing _Unit)
                {
                    //* 因為疊圖時會蓋到之前畫的略圖，為了確保不會有因為疊圖而導致部分畫面刷新不到的情況，所以把刷新範圍提高
                    RectangleF _IncreasedArea = new RectangleF(_Unit.GetActualArea().Left - 50, _Unit.GetActualArea().Top - 50, _Unit.GetActualArea().Width + 100, _Unit.GetActualArea().Height + 100);
                    _Region.Union(_IncreasedArea);
                });
            }
            else
            {
                _DrawingCollection.ForEach(delegate (Unit.Drawing _Unit)
                {
                    //* 因為疊圖時會蓋到之前畫的略圖，為了確保不會有因為疊圖而導致部分畫面刷新不到的情況，所以把刷新範圍提高
                    RectangleF _IncreasedArea = new RectangleF(_Unit.GetActualArea().Left - 50, _Unit.GetActualArea().Top - 50, _Unit.GetActualArea().Width + 100, _Unit.GetActualArea().Height + 100);
                    _Region.Union(_IncreasedArea);
                });
            }

            return _Region;
        }
        #endregion

        /// <summary>
        /// 暫停繪製
        /// </summary>
        private bool StopInvalidate
        {
            get
            {
                return _StopInvalidate;
            }

            // Turning painting back on requests a repaint of all drawings at once; while it is on,
            // InvalidateCell and InvalidateOptimized return without invalidating.
            set
            {
                _StopInvalidate = value;
                if (!_StopInvalidate) InvalidateOptimized();
            }
        }
        private bool _StopInvalidate = false;

        private Cursor GetDefaultCursor()
        {
            // SizeAll signals that drags move the whole control; otherwise the public
            // DefaultCursor is used.
            if (_ControlMovingMode)
            {
                return Cursors.SizeAll;
            }
            else
            {
                return DefaultCursor;
            }
        }
        #endregion

        #region Unit State            
		public DraviNia.Unit.Drawing GetHitTest(System.Drawing.PointF pPoint)
		{
			// Tests a 1×1 rectangle at the point against each CanvasArea, walking a reversed copy
			// so the topmost drawing wins; returns null over empty space. Layers, Locked and
			// CanvasAllowSelect play no part here.
			System.Drawing.RectangleF _Rect = new System.Drawing.RectangleF(pPoint.X, pPoint.Y, 1, 1);
			//從最上方尋找
			List<DraviNia.Unit.Drawing> _Temp = _DrawingCollection.ToList();
			_Temp.Reverse();

			foreach (DraviNia.Unit.Drawing _Drawing in _Temp)
			{
				if (_Rect.IntersectsWith(_Drawing.CanvasArea))
				{
					return _Drawing;
				}
			}

			return null;
		}
        public List<DraviNia.Unit.Drawing> GetUnitByKey(string pKey, bool pIgnoreCase)
        {
            // Returns every drawing whose CanvasKey matches, in stacking order, possibly none;
            // pIgnoreCase is passed straight to string.Compare.
            IEnumerable<DraviNia.Unit.Drawing> _Return = _DrawingCollection.Where(_Drawing => string.Compare(_Drawing.CanvasKey, pKey, pIgnoreCase) == 0);

            return _Return.ToList();
        }
        public DraviNia.Unit.Cell GetCellByKey(string pDrawingKey, string pCellKey, bool pIgnoreCase)
        {
            DraviNia.Unit.Cell _Return = null;

            // Matching drawings are searched in stacking order and the first cell whose key
            // matches is returned; null when no drawing or no cell matches.
            IEnumerable<DraviNia.Unit.Drawing> _MatchedDrawingCollection = _DrawingCollection.Where(_Drawing => string.Compare(_Drawing.CanvasKey, pDrawingKey, pIgnoreCase) == 0);
            foreach (DraviNia.Unit.Drawing _Drawing in _MatchedDrawingCollection)
            {
                IEnumerable<DraviNia.Unit.Cell> _Cells = _Drawing.CellList.Where(_Cell => string.Compare(_Cell.Key, pCellKey, pIgnoreCase) == 0).Select(_Cell => _Cell.Value);
                if (_Cells.Count() > 0)
                {
                    _Return = _Cells.First();
                    break;
                }
            }

            return _Return;
        }
        /// <summary>
        /// 給定List<Unit.Drawing>來獲取獲取已選取的範圍
        /// </summary>
        /// <returns></returns>
        public RectangleF GetSelectedAreaRect(List<Unit.Drawing> pCollection)
        {
            var _Area = RectangleF.Empty;

            // Takes the smallest left and top and the largest right and bottom over every
            // CanvasArea, then pads by _SelectGapSize. Drawings (10, 10, 20, 20) and (50, 5, 10,
            // 10) give (10, 5, 50, 25) with a gap of 0. An empty list gives RectangleF.Empty,
            // which the rest of the class reads as no selection.
            if (pCollection.Count > 0)
            {
                var _StartPoint = new PointF(pCollection[0].CanvasArea.X, pCollection[0].CanvasArea.Y);
                var _EndPoint = new PointF(pCollection[0].CanvasArea.Right, pCollection[0].CanvasArea.Bottom);

                // Rejig the selected area bounds
                pCollection.ForEach(delegate (Unit.Drawing _Unit)
                {
                    _StartPoint.X = Math.Min(_StartPoint.X, _Unit.CanvasArea.X);
                    _StartPoint.Y = Math.Min(_StartPoint.Y, _Unit.CanvasArea.Y);

                    _EndPoint.X = Math.Max(_EndPoint.X, _Unit.CanvasArea.Right);
                    _EndPoint.Y = Math.Max(_EndPoint.Y, _Unit.CanvasArea.Bottom);
                });
                _Area = new RectangleF(_StartPoint.X, _StartPoint.Y, _EndPoint.X - _StartPoint.X, _EndPoint.Y - _StartPoint.Y);
                _Area.X = _Area.X - _SelectGapSize;
                _Area.Y -= _SelectGapSize;
                _Area.Width += (_SelectGapSize * 2);
                _Area.Height += (_SelectGapSize * 2);
            }
            else
            {
                _Area = RectangleF.Empty;
            }
            return _Area;
        }
        /// <summary>
        /// Set by a drag that moved drawings; MouseUp clears it and raises ItemLocationChanged once
        /// per drag rather than once per move.
        /// </summary>
        private bool _ItemMoved = false;
        #endregion

        #region Event Handle      
        #region Mouse Action       
        /// <summary>
        /// 按下滑鼠
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_MouseDown(object sender, MouseEventArgs e)
        {
            // A press while the control itself is being dragged is ignored.
            if (_ControlMovingMouseDown) return;

            if (CanvasMode == Mode.Readonly)
            {
                // Read-only mode only ends any unfinished drag state and repaints; the selection
                // is left as it is.
                ClearMoveAction();
                return;
            }

            RectangleF _Rect = new RectangleF(e.X, e.Y, 1, 1);
            // Select-only mode reports the topmost selectable drawing and the cell under the
            // pointer through ItemClicked and never changes the selection.
            if (CanvasMode == Mode.SelectOnly)
            {
                Unit.Drawing _Drawing = GetHitTest(_Rect.Location);
                if (_Drawing != null && _Drawing.CanvasAllowSelect)
                {
                    Unit.Cell _Cell = _Drawing.GetCellInfoHitTest(e.Location, true);

                    ItemClicked(this, new ItemClickedArgs(_Drawing, _Cell, e));
                }
                return;
            }

            // In control-moving mode the press only anchors the drag; MouseMove shifts Location
            // relative to this point.
            if (_ControlMovingMode)
            {
                _ControlMovingMouseDown = true;
                _ControlMovingLocation = e.Location;
                return;
            }

            // From here on the canvas is in design mode; flags from any earlier drag are reset
            // before the press is classified.
            this.Focus();

            _DownSelecting = false;
            _Sizing = false;
            _SizingDirection = Direction.None;
            _MouseDown = true;
            _DownPoint = _Rect.Location;

            // A press on a handle of the current selection starts a resize in that direction and
            // skips reselection, so the selection stays intact.
            if (!_SelectedArea.Equals(RectangleF.Empty))
            {
                //Resize
                Direction _NodeDirection = GetNodeDirection(_Rect);
                if (_NodeDirection != Direction.None)
                {
                    _Sizing = true;
                    _SizingDirection = _NodeDirection;
                    return;
                }
            }

            //判斷是否有增加或減少選取項目            
            var _OriSelectedCollection = new List<Unit.Drawing>();
            // Snapshot compared at the end, so UnitSelected is raised only when the set of
            // selected drawings changed.
            _OriSelectedCollection.AddRange(_SelectedDrawingCollection.ToArray());

            //如果已選取項目多於二個，申請重新改變
            if (_SelectedDrawingCollection.Count >= 2)
            {
                //點擊選取區，不理會重新選取範圍；按住Ctrl時仍可加入或取消選取
                if (ModifierKeys != Keys.Control && _Rect.IntersectsWith(this.GetSelectedArea())) return;

                // Counted before any Ctrl removal, so a Ctrl-click on a selected drawing deselects
                // it and returns here without the end-of-method UnitSelected check; MouseUp still
                // raises UnitSelected afterwards.
                int _HitCounter = 0;
                foreach (Unit.Drawing _Unit in _SelectedDrawingCollection)
                {
                    if (_Rect.IntersectsWith(_Unit.CanvasArea)) _HitCounter++;
                }
                if (_SelectedDrawingCollection.Count >= 2 && ModifierKeys == Keys.Control)
                {
                    // Only the first hit in selection order is removed, and the loop breaks right
                    // after Remove because continuing a foreach over a List that was just modified
                    // throws.
                    foreach (Unit.Drawing _Unit in _SelectedDrawingCollection)
                    {
                        if (_Rect.IntersectsWith(_Unit.CanvasArea))
                        {
                            _SelectedDrawingCollection.Remove(_Unit);
                            this.RefreshSelectedArea();
                            break;
                        }
                    }
                }
                if (_HitCounter > 0) return;
            }
            // Without Ctrl the click replaces the selection; with Ctrl the drawing under the
            // pointer is added to it.
            if (ModifierKeys != Keys.Control) _SelectedDrawingCollection.Clear();

            // Reversed copy so the topmost drawing under the point is picked; at most one drawing
            // is added per click.
            var _Temp = _DrawingCollection.ToList();
            _Temp.Reverse();
            foreach (Unit.Drawing _Unit in _Temp)
            {
                if (_Rect.IntersectsWith(_Unit.CanvasArea))
                {
                    if (!_SelectedDrawingCollection.Contains(_Unit)) _SelectedDrawingCollection.Add(_Unit);
                    break;
                }
            }

            this.RefreshSelectedArea();

            // An empty selection means the press hit empty space, so the following moves draw a
            // rubber band; with Ctrl held over empty space and an existing selection this stays
            // off.
            if (!(_SelectedDrawingCollection.Count > 0)) _DownSelecting = true;

            if (this.CheckSelectedUnitChanged(_OriSelectedCollection)) this.UnitSelected(this, new EventArgs());
        }
        /// <summary>
        /// 檢查已選簽收單是否有改變
        /// </summary>
        /// <param name="pOldCollection"></param>
        /// <returns></returns>
        private bool CheckSelectedUnitChanged(List<Unit.Drawing> pOldCollection)
        {
            bool _IsChanged = false;
            //檢查新選取是否有改變
            var _Removed = pOldCollection.Where(_Unit => !_SelectedDrawingCollection.Contains(_Unit));
            if (_Removed.Count() > 0)
            {
                _IsChanged = true;
            }
            else
            {
                //檢查原選取在新選取是否有改變
                var _Added = _SelectedDrawingCollection.Where(_Unit => !pOldCollection.Contains(_Unit));
                if (_Added.Count() > 0)
                {
                    _IsChanged = true;
                }
            }

            return _IsChanged;

        }
        /// <summary>
        /// 放開滑鼠
        /// </summary>           
        private void Canvas_MouseUp(object sender, MouseEventArgs e)
        {
            // In control-moving mode a release only ends the control drag.
            if (_ControlMovingMode)
            {
                _ControlMovingMouseDown = false;
            }
            else
            {
                // The drawings were already resized during the moves; here the box is recomputed
                // and ItemSizeChanged raised once.
                if (_Sizing)
                {
                    this.RefreshSelectedArea();
                    this.ItemSizeChanged(this, new EventArgs());
                }
                if (_ItemMoved)
                {
                    _ItemMoved = false;
                    this.ItemLocationChanged(this, new EventArgs());
                }
                ClearMoveAction();
                // UnitSelected is raised on every release outside control-moving mode, in any
                // canvas mode and whether or not the selection changed.
                this.UnitSelected(this, new EventArgs());
            }

        }
        /// <summary>
        /// 移動滑鼠
        /// </summary>   
        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            #region Get MouseHit
            // The cursor is reset on every move and then overridden by the handle, resize or hover
            // rules below.
            Cursor = GetDefaultCursor();
            #endregion

            #region 控制項移動
            if (_ControlMovingMode && _ControlMovingMouseDown)
            {
                // e.Location is relative to the control, which moves with the pointer, so the
                // press point stays a fixed anchor: pressed at (100, 100) and now at (110, 95),
                // Location shifts by (+10, -5) before CheckCanvasLocation clamps it.
                var _NewLocation = new Point(this.Location.X - (_ControlMovingLocation.X - e.Location.X), this.Location.Y - (_ControlMovingLocation.Y - e.Location.Y));
                this.Location = CheckCanvasLocation(_NewLocation);
                return;
            }
            #endregion

            #region 更新大小
            _DownPointRect = Rectangle.Empty;
            #region Get Down Point Rectangle
            if (_DownSelecting)
            {
                // The band spans the press point and the pointer in any drag direction: press at
                // (50, 40) and pointer at (20, 70) give (20, 40, 30, 30).
                _DownPointRect = new RectangleF(0, 0, Math.Abs(e.Location.X - _DownPoint.X), Math.Abs(e.Location.Y - _DownPoint.Y));
                if (e.Location.X > _DownPoint.X) _DownPointRect.X = _DownPoint.X; else _DownPointRect.X = e.Location.X;
                if (e.Location.Y > _DownPoint.Y) _DownPointRect.Y = _DownPoint.Y; else _DownPointRect.Y = e.Location.Y;

                // The band rebuilds the selection on every move: drawings it touches are added and
                // all others removed, and UnitSelected fires on each move.
                _DrawingCollection.ForEach(delegate (Unit.Drawing _Unit)
                {
                    if (_Unit.CanvasArea.IntersectsWith(_DownPointRect))
                    {
                        if (!_SelectedDrawingCollection.Contains(_Unit))
                        {
                            _SelectedDrawingCollection.Add(_Unit);
                        }
                    }
                    else
                    {
                        if (_SelectedDrawingCollection.Contains(_Unit)) _SelectedDrawingCollection.Remove(_Unit);
                    }
                });

                RefreshSelectedArea();
                InvalidateOptimized();
                this.UnitSelected(this, new EventArgs());
            }
            #endregion

            #region Move the selected shape
            else if (_MouseDown && e.Button == MouseButtons.Left && _SelectedDrawingCollection.Count > 0)
            {
                // The offset is measured from the previous move: press at (10, 10) and pointer at
                // (15, 12) shift each unlocked selected drawing by (5, 2), and a next move to (16,
                // 12) adds (1, 0). Locked drawings stay put but remain selected. Only the left
                // button drags.
                var _Offset = new PointF(e.X - _DownPoint.X, e.Y - _DownPoint.Y);
                PointF _CurrentPoint = e.Location;

                if (!_Sizing)
                {
                    // Move taken place
                    _SelectedDrawingCollection.ForEach(delegate (Unit.Drawing _Unit)
                    {
                        if (_Unit.Locked) return;

                        var _NewRectf = _Unit.CanvasArea;
                        _NewRectf.X += _Offset.X;
                        _NewRectf.Y += _Offset.Y;
                        _Unit.CanvasLocation = _NewRectf.Location;
                    });
                    _ItemMoved = true;
                }
                else
                {
                    // Size taken place
                    ChangeDirectionCursor(_SizingDirection);
                    // ChangeNodeSize resizes against the absolute pointer position and hands that
                    // position back, so _DownPoint simply follows the pointer.
                    _CurrentPoint = ChangeNodeSize(_SizingDirection, e.Location);
                }

                this.RefreshSelectedArea();

                _DownPoint = _CurrentPoint;
                if (_Sizing) this.ItemSizing(this, new EventArgs());
                else this.ItemMoving(this, new EventArgs());
            }
            else if (!_MouseDown && _SelectedDrawingCollection.Count > 0)
            {
                // 檢查是否位居边框
                var _NodeDirection = GetNodeDirection(new RectangleF(e.Location, new SizeF(1, 1)));
                ChangeDirectionCursor(_NodeDirection);
            }
            #endregion
            #endregion

            #region ReadOnly of SelectOnly Mode
            // In select-only mode each move hit-tests again and raises ItemHover even over empty
            // space, where Drawing is null.
            if (CanvasMode == Mode.SelectOnly)
            {
                Unit.Drawing _Drawing = GetHitTest(e.Location);
                ItemClickedArgs _ItemClickedArgs = new ItemClickedArgs(_Drawing, null, e, this.Cursor);

                if (_Drawing != null)
                {
                    //有選中
                    if (_Drawing.CanvasAllowSelect)
                    {
                        var _Cell = _Drawing.GetCellInfoHitTest(e.Location, true);
                        // With ShowCellDetail the hand cursor appears only over a cell; without
                        // it, anywhere on the drawing, and the cell found, possibly null, is
                        // passed along.
                        if (_Drawing.ShowCellDetail)
                        {
                            if (_Cell != null)
                            {
                                this.Cursor = Cursors.Hand;
                                _ItemClickedArgs.Cell = _Cell;
                                _ItemClickedArgs.Cursor = this.Cursor;
                            }
                        }
                        else
                        {
                            this.Cursor = Cursors.Hand;
                            _ItemClickedArgs.Cell = _Cell;
                            _ItemClickedArgs.Cursor = this.Cursor;
                        }
                    }
                }

                // The handler may replace the args' Cursor; whatever it leaves there is what the
                // control shows.
                ItemHover(this, _ItemClickedArgs);
                this.Cursor = _ItemClickedArgs.Cursor;
            }
            #endregion
        }
        #endregion

        #region Canvas Move
        public System.Drawing.Point CheckCanvasLocation(Point pPoint)
        {
            //* 控制畫面不會停止不動在範圍外
            Rectangle _ClientRect = this.Parent.ClientRectangle;

            // Clamps a proposed Location so a canvas larger than its parent opens no gap at any
            // edge, and centres it along any axis where it is smaller; Parent must be set.
            // Example: client 800×600, canvas 1000×500, proposed (-300, 20): X becomes -200 so the
            // right edges meet; Y goes to 0, then 100, and is finally centred to 50.
            if (pPoint.X > 0) pPoint.X = 0;
            if (pPoint.Y > 0) pPoint.Y = 0;

            if (this.Width + pPoint.X < _ClientRect.Right) pPoint.X = _ClientRect.Width - this.Width;
            if (this.Height + pPoint.Y < _ClientRect.Bottom) pPoint.Y = _ClientRect.Height - this.Height;

            //如果Canvas小於Parent，自動歸至中心
            if (this.Width < _ClientRect.Width)
            {
                pPoint.X = (_ClientRect.Width - this.Width) / 2;
            }
            if (this.Height < _ClientRect.Height)
            {
                pPoint.Y = (_ClientRect.Height - this.Height) / 2;
            }

            return pPoint;
        }
        #endregion
        #endregion

        #region Action               
        private void ClearMoveAction()
        {
            // Ends any press-driven drag. _DownPointRect keeps its value, but DrawArea draws the
            // band only while _MouseDown is set, so the repaint here removes it.
            _MouseDown = false;
            _Sizing = false;
            _DownSelecting = false;

            InvalidateOptimized();
        }
        /// <summary>
        /// 取消控制畫布移動，在各個編輯模式中重新啟動
        /// </summary>
        public void CancelControlMoving()
        {
            // Unlike setting ControlMovingMode to false, this leaves the cursor as it is until the
            // next mouse move resets it.
            _ControlMovingMode = false;
            _ControlMovingMouseDown = false;
            _ControlMovingLocation = Point.Empty;
        }
        #endregion

        #region Draw Border            
        private void ChangeDirectionCursor(Direction pDirection)
        {
            // Always starts from the default cursor, so None and Center restore it; in
            // control-moving mode it stays SizeAll.
            Cursor = GetDefaultCursor();
            if (_ControlMovingMode) return;

            switch (pDirection)
            {
                case Direction.None:
                    break;
                case Direction.Left:
                    Cursor = Cursors.SizeWE;
                    break;
                case Direction.Right:
                    Cursor = Cursors.SizeWE;
                    break;
                case Direction.Top:
                    Cursor = Cursors.SizeNS;
                    break;
                case Direction.Bottom:
                    Cursor = Cursors.SizeNS;
                    break;
                case Direction.TopLeft:
                    Cursor = Cursors.SizeNWSE;
                    break;
                case Direction.TopRight:
                    Cursor = Cursors.SizeNESW;
                    break;
                case Direction.BottomLeft:
                    Cursor = Cursors.SizeNESW;
                    break;
                case Direction.BottomRight:
                    Cursor = Cursors.SizeNWSE;
                    break;
                case Direction.Center:
                    break;
            }
        }
        /// <summary>
        /// 獲取選取外框的8個角落呎吋，用來判定滑鼠游標的位置
        /// </summary>
        /// <returns></returns>
        private Dictionary<Direction, RectangleF> GenerateNodes(RectangleF pArea)
        {
            // Each handle is a 6×6 square inside the selection box at a corner or an edge
            // midpoint; for an area (0, 0, 100, 50), Top sits at (47, 0), Right at (94, 22) and
            // BottomRight at (94, 44). On small boxes the squares overlap.
            var _Gap = 6;
            var _Table = new Dictionary<Direction, RectangleF>();
            _Table[Direction.Top] = new RectangleF(pArea.X + (pArea.Width - _Gap) / 2, pArea.Y, _Gap, _Gap);
            _Table[Direction.Bottom] = new RectangleF(pArea.X + (pArea.Width - _Gap) / 2, pArea.Y + pArea.Height - _Gap, _Gap, _Gap);
            _Table[Direction.Left] = new RectangleF(pArea.X, pArea.Y + (pArea.Height - _Gap) / 2, _Gap, _Gap);
            _Table[Direction.Right] = new RectangleF(pArea.X + pArea.Width - _Gap, pArea.Y + (pArea.Height - _Gap) / 2, _Gap, _Gap);
            _Table[Direction.TopLeft] = new RectangleF(pArea.X, pArea.Y, _Gap, _Gap);
            _Table[Direction.BottomLeft] = new RectangleF(pArea.X, pArea.Y + pArea.Height - _Gap, _Gap, _Gap);
            _Table[Direction.TopRight] = new RectangleF(pArea.X + pArea.Width - _Gap, pArea.Y, _Gap, _Gap);
            _Table[Direction.BottomRight] = new RectangleF(pArea.X + pArea.Width - _Gap, pArea.Y + pArea.Height - _Gap, _Gap, _Gap);

            return _Table;
        }
        private Direction GetNodeDirection(RectangleF pPoint)
        {
            var _Direction = Direction.None;
            if (!_SelectedArea.Equals(RectangleF.Empty))
            {
                // Returns the first handle the 1×1 probe touches in the dictionary's enumeration
                // order, so that order decides between overlapping handles; None when nothing is
                // selected or no handle is hit.
                var _Table = GenerateNodes(_SelectedArea);
                foreach (var _NodeDirection in _Table.Keys)
                {
                    if (pPoint.IntersectsWith(_Table[_NodeDirection]))
                    {
                        _Direction = _NodeDirection;
                        break;
                    }
                }
            }

            return _Direction;
        }
        #endregion

        #region Invalidate            
        /// <summary>
        /// 讓Canvas中指定元件重繪
        /// </summary>
        /// <param name="pCell"></param>
        public void InvalidateCell(Unit.Cell pCell)
        {
            if (StopInvalidate) return;
            // Repaints only the cell's area; ignored while StopInvalidate is set.
            this.Invalidate(new Region(pCell.Area));
        }
        /// <summary>
        /// 讓Canvas中指定的元件位置重繪，只更新范围內的元件，不更新整個畫面
        /// </summary>
        /// <param name="pSelectedAreaOnly">true為被選取的範圍，false為所有範圍</param>
        public void InvalidateOptimized(bool pSelectedAreaOnly = false)
        {
            if (StopInvalidate) return;
            // The region is disposed as soon as Invalidate has been given it.
            using (Region _Region = GetRedrawAreaUnitOnly(pSelectedAreaOnly)) this.Invalidate(_Region);
        }
        #endregion

        #region Resize 大小改變
        private PointF ChangeNodeSize(Direction pDirection, PointF pCurrentPoint)
        {
            bool _MinWidth = false, _MinHeight = false;
            // A single drawing resizes directly and a locked one ignores the drag; Shift, or the
            // drawing's own KeepProportion, keeps its current width-to-height ratio.
            if (_SelectedDrawingCollection.Count == 1)
            {
                if (_SelectedDrawingCollection[0].Locked) return pCurrentPoint;

                RectangleF _Rect = ResizeNode(pDirection, _SelectedDrawingCollection[0].CanvasArea, pCurrentPoint, _UnitMinSize, ref _MinWidth, ref _MinHeight);
                //按下Shift強制適應本來的長寬比例，有參考到按鈕的Keep Proportion設定
                if (ModifierKeys == Keys.Shift || _SelectedDrawingCollection[0].KeepProportion) _Rect = KeepRatio(_Rect, pDirection, _SelectedDrawingCollection[0].CanvasSize.Width, _SelectedDrawingCollection[0].CanvasSize.Height);

                _SelectedDrawingCollection[0].CanvasLocation = _Rect.Location;
                _SelectedDrawingCollection[0].CanvasSize = _Rect.Size;
            }
            else
            {
                #region 選取工單大小整體改變
                Dictionary<Unit.Drawing, RectangleF> _OriRectCollection = new Dictionary<Unit.Drawing, RectangleF>();
                _SelectedDrawingCollection.ForEach(delegate (Unit.Drawing _Unit)
                {
                    _OriRectCollection[_Unit] = _Unit.CanvasArea;
                });
                // The gap padding is taken off so scaling works on the drawings' true bounding box
                // rather than the padded selection rectangle.
                var _OriSelectedArea = _SelectedArea;
                _OriSelectedArea.X += _SelectGapSize;
                _OriSelectedArea.Y += _SelectGapSize;
                _OriSelectedArea.Width -= (_SelectGapSize * 2);
                _OriSelectedArea.Height -= (_SelectGapSize * 2);

                //更新大小
                var _NewSelectedArea = ResizeNode(pDirection, _OriSelectedArea, pCurrentPoint, _UnitMinSize, ref _MinWidth, ref _MinHeight);
                // For a group only Shift keeps the ratio, here the ratio of the whole box;
                // individual KeepProportion settings are not consulted.
                if (ModifierKeys == Keys.Shift)
                {
                    _NewSelectedArea = KeepRatio(_NewSelectedArea, pDirection, _OriSelectedArea.Width, _OriSelectedArea.Height);
                }
                // Scale factors from the box's old size to its new one; a box 200 wide resized to
                // 300 gives 1.5.
                var _WidthScale = _NewSelectedArea.Width / _OriSelectedArea.Width;
                var _HeightScale = _NewSelectedArea.Height / _OriSelectedArea.Height;

                _SelectedDrawingCollection.ForEach(delegate (Unit.Drawing _Unit)
                {
                    // Locked drawings keep their place and size, though they still count toward
                    // the box being scaled.
                    if (_Unit.Locked) return;

                    float _LocationX, _LocationY, _Width, _Height;

                    // Each drawing keeps its relative place in the box: its offset from the box's
                    // left and top is scaled, and for handles that move the left or top edge the
                    // box's shift is added. Example: box (100, 100, 200, 100) dragged by Left to x
                    // = 50 becomes 250 wide, scale 1.25; a drawing at x = 200 lands at 100 + 125 −
                    // 50 = 175 with its width scaled by 1.25.
                    _LocationX = (_Unit.CanvasLocation.X - _OriSelectedArea.Left) * _WidthScale;
                    _LocationY = (_Unit.CanvasLocation.Y - _OriSelectedArea.Top) * _HeightScale;
                    _Width = _Unit.CanvasArea.Width * _WidthScale;
                    _Height = _Unit.CanvasArea.Height * _HeightScale;

                    if (pDirection == Direction.Left || pDirection == Direction.BottomLeft)
                    {
                        _LocationX += _NewSelectedArea.Left - _OriSelectedArea.Left;
                    }
                    else if (pDirection == Direction.Top || pDirection == Direction.TopRight)
                    {
                        _LocationY += _NewSelectedArea.Top - _OriSelectedArea.Top;
                    }
                    else if (pDirection == Direction.TopLeft)
                    {
                        _LocationX += _NewSelectedArea.Left - _OriSelectedArea.Left;
                        _LocationY += _NewSelectedArea.Top - _OriSelectedArea.Top;
                    }
                    else
                    {
                        // Right, Bottom and BottomRight keep the box's left and top fixed, so only
                        // the scaled offset applies.
                        _LocationX = (_Unit.CanvasLocation.X - _OriSelectedArea.Left) * _WidthScale;
                        _LocationY = (_Unit.CanvasLocation.Y - _OriSelectedArea.Top) * _HeightScale;
                    }

                    _Unit.CanvasLocation = new PointF(_OriSelectedArea.Left + _LocationX, _OriSelectedArea.Top + _LocationY);
                    _Unit.CanvasSize = new SizeF(_Width, _Height);
                });
                #endregion
            }

            return pCurrentPoint;
        }
        /// <summary>
        /// 強制區域符合目前長寬比例
        /// </summary>
        /// <param name="pArea"></param>
        /// <param name="pDirection"></param>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <returns></returns>
        private RectangleF KeepRatio(RectangleF pArea, Direction pDirection, float pWidth, float pHeight)
        {
            var _NewArea = pArea;
            // The ratio is height over width of the reference size. Left, Right and all corners
            // derive the height from the new width; Top and Bottom derive the width from the new
            // height. A 200×100 reference gives 0.5, so a 250-wide result becomes 125 high.
            var _Ratio = pHeight / pWidth;
            if (pDirection == Direction.Left || pDirection == Direction.Right || pDirection == Direction.BottomLeft || pDirection == Direction.BottomRight || pDirection == Direction.TopLeft || pDirection == Direction.TopRight)
            {
                _NewArea.Size = new SizeF(_NewArea.Width, _NewArea.Width * _Ratio);
            }
            else
            {
                _NewArea.Size = new SizeF(_NewArea.Height / _Ratio, _NewArea.Height);
            }

            var _Width = _NewArea.Size.Width - pArea.Size.Width;
            var _Height = _NewArea.Size.Height - pArea.Size.Height;
            // For TopLeft and TopRight the top edge moves by the height change so the bottom stays
            // where the drag left it: an area (50, 60, 250, 140) becomes (50, 75, 250, 125), its
            // bottom still at 200.
            switch (pDirection)
            {
                case Direction.None:
                    break;

                case Direction.Left:
                    _NewArea.X -= _Width;
                    break;

                case Direction.Right:
                    _NewArea.X -= _Width;
                    break;

                case Direction.Top:
                    _NewArea.Y -= _Height;
                    break;

                case Direction.Bottom:
                    _NewArea.Y -= _Height;
                    break;

                case Direction.TopLeft:
                    _NewArea.Y -= _Height;
                    break;

                case Direction.TopRight:
                    _NewArea.Y -= _Height;
                    break;

                case Direction.BottomLeft:
                    _NewArea.X -= _Width;
                    break;

                case Direction.BottomRight:
                    break;

                case Direction.Center:
                    break;
            }
            return _NewArea;
        }

        /// <summary>
        /// 將變更大小要套用的方向與原始大小改成變更大小之後的範圍
        /// </summary>
        /// <param name="pDirection"></param>
        /// <param name="pArea"></param>
        /// <param name="pNewPoint"></param>
        /// <param name="pMinSize"></param>
        /// <param name="pMinWidth"></param>
        /// <param name="pMinHeight"></param>
        /// <returns></returns>
        private RectangleF ResizeNode(Direction pDirection, RectangleF pArea, PointF pNewPoint, SizeF pMinSize, ref bool pMinWidth, ref bool pMinHeight)
        {
            var _NewRect = pArea;
            // Distances from the area's top-left corner to the pointer. Right and bottom handles
            // set the size to that distance; left and top handles move the edge to the pointer and
            // shrink the size by the same amount. Example: area (100, 100, 200, 100) with Left
            // dragged to x = 50 gives distance -50, so X becomes 50 and Width 250.
            var _NewWidth = (pNewPoint.X - _NewRect.X);
            var _NewHeight = (pNewPoint.Y - _NewRect.Y);

            switch (pDirection)
            {
                case Direction.None:
                    break;

                case Direction.Left:
                    _NewRect.Width -= _NewWidth;
                    _NewRect.X += _NewWidth;
                    break;

                case Direction.Right:
                    _NewRect.Width = _NewWidth;
                    break;

                case Direction.Top:
                    _NewRect.Height -= _NewHeight;
                    _NewRect.Y += _NewHeight;
                    break;

                case Direction.Bottom:
                    _NewRect.Height = _NewHeight;
                    break;

                case Direction.TopLeft:
                    _NewRect.Width -= _NewWidth;
                    _NewRect.Height -= _NewHeight;
                    _NewRect.Y += _NewHeight;
                    _NewRect.X += _NewWidth;
                    break;

                case Direction.TopRight:
                    _NewRect.Width = _NewWidth;
                    _NewRect.Height -= _NewHeight;
                    _NewRect.Y += _NewHeight;
                    break;

                case Direction.BottomLeft:
                    _NewRect.Width -= _NewWidth;
                    _NewRect.Height = _NewHeight;
                    _NewRect.X += _NewWidth;
                    break;

                case Direction.BottomRight:
                    _NewRect.Width = _NewWidth;
                    _NewRect.Height = _NewHeight;
                    break;

                case Direction.Center:
                    break;
            }

            // When a size falls below the minimum and that side's top or left edge moved, the
            // opposite edge is pinned and the moved edge pulled back: area (100, 100, 50, 50) with
            // Top dragged to y = 180 has Height -30 and Y 180, Bottom is 150, so Y becomes 149 and
            // Height 1. Dragging a right or bottom handle past the opposite edge just sets the
            // minimum size. A minimum equal to SizeF.Empty skips clamping.
            if (!pMinSize.Equals(SizeF.Empty))
            {
                if (_NewRect.Height < pMinSize.Height)
                {
                    if (_NewRect.Y != pArea.Y) _NewRect.Y = _NewRect.Bottom - pMinSize.Height;
                    _NewRect.Height = pMinSize.Height;
                    pMinHeight = true;
                }

                if (_NewRect.Width < pMinSize.Width)
                {
                    if (_NewRect.X != pArea.X) _NewRect.X = _NewRect.Right - pMinSize.Width;
                    _NewRect.Width = pMinSize.Width;
                    pMinWidth = true;
                }
            }

            return _NewRect;
        }
        #endregion

        #region Draw Area
        /// <summary>
        /// 畫到屏幕上
        /// </summary>
        /// <param name="_TargetGraphic"></param>
        public void DrawArea(Graphics _TargetGraphic, Rectangle _Area, bool pDrawSelection = true)
        {
            try
            {
                #region 背景
                // The tiled board takes precedence; the solid color is used only when the board is
                // off and the color is not Transparent, and otherwise the area is not filled.
                if (this.CanvasDrawBackground)
                {
                    _TargetGraphic.FillRectangle(_BackgroundBrush, _Area);
                }
                else if (this.CanvasBackgroundColor != Color.Transparent)
                {
                    using (var _Brush = new SolidBrush(this.CanvasBackgroundColor)) _TargetGraphic.FillRectangle(_Brush, _Area);
                }

                // The image's top-left sits at (CanvasBackgroundImageX, CanvasBackgroundImageY) in
                // canvas coordinates and both sides are scaled alike: a 400×300 image at scale 0.5
                // covers 200×150.
                if (this.CanvasBackgroundImage != null)
                {
                    //右移、下移控管，這邊我訂文件左上角為0,0，所以x一次往右加
                    _TargetGraphic.DrawImage(this.CanvasBackgroundImage, new RectangleF(this.CanvasBackgroundImageX, this.CanvasBackgroundImageY, this.CanvasBackgroundImage.Width * this.CanvasBackgroundImageScale, this.CanvasBackgroundImage.Height * this.CanvasBackgroundImageScale), new RectangleF(0, 0, this.CanvasBackgroundImage.Width, this.CanvasBackgroundImage.Height), GraphicsUnit.Pixel);
                }
                #endregion

                #region Z-Order Each Layer
                // Drawings are painted layer by layer in list order and, within a layer, in
                // stacking order; layerless drawings follow and so end up on top. A drawing whose
                // LayerKey names no existing layer is not painted.
                this.ItemStartDrawing(this, new EventArgs());

                //每個Layer不允許出現重複，否則會重複繪製
                foreach (var _Layer in _LayerCollection)
                {
                    var _CollectionList = this.GetUnitCollection(_Layer.Key, false, false);
                    _CollectionList.ForEach(delegate (Unit.Drawing _Unit)
                    {
                        var _Locked = _Unit.Locked;
                        // Without selection marks Locked is cleared for the duration of the draw,
                        // so DrawAreaUnit draws no lock icon; the original value is restored right
                        // after.
                        if (!pDrawSelection) _Unit.Locked = false;

                        this.DrawAreaUnit(_TargetGraphic, ref _Area, _Unit, _Layer);
                        _Unit.Locked = _Locked;
                    });
                }

                //default layer
                var _NoLayerCollectionList = this.GetUnitCollection("", false, true);
                _NoLayerCollectionList.ForEach(delegate (Unit.Drawing _Unit)
                {
                    var _Locked = _Unit.Locked;
                    if (!pDrawSelection) _Unit.Locked = false;

                    this.DrawAreaUnit(_TargetGraphic, ref _Area, _Unit, null);
                    _Unit.Locked = _Locked;
                });

                this.ItemEndDrawing(this, new EventArgs());
                #endregion

                #region 選取區
                if (pDrawSelection)
                {
                    #region 已選取
                    // Dashed box (3 on, 5 off) around the selection, then the eight handle squares
                    // filled and outlined in SelectionCornerColor.
                    if (!_SelectedArea.Equals(RectangleF.Empty))
                    {
                        Pen _Pen = new Pen(SelectionColor, 1);
                        _Pen.DashPattern = new float[] { 3, 5 };
                        _TargetGraphic.DrawRectangle(_Pen, _SelectedArea.X, _SelectedArea.Y, _SelectedArea.Width, _SelectedArea.Height);
                        _Pen.Dispose();
                        var _Nodes = GenerateNodes(_SelectedArea).Values.ToList();
                        using (var _Brush = new SolidBrush(this.SelectionCornerColor))
                        using (var _CornerPen = new Pen(this.SelectionCornerColor))
                        {
                            _Nodes.ForEach(delegate (RectangleF _Node)
                            {
                                _TargetGraphic.FillRectangle(_Brush, _Node);
                                _TargetGraphic.DrawRectangle(_CornerPen, _Node.X, _Node.Y, _Node.Width, _Node.Height);
                            });
                        }
                    }
                    #endregion

                    #region 未選取項目
                    // The rubber band shows only while a press is active and a move has set the
                    // band.
                    if (_MouseDown && !_DownPointRect.Equals(RectangleF.Empty))
                    {
                        Pen _Pen = new Pen(Color.DarkGray, 1);
                        _Pen.DashStyle = DashStyle.Dash;
                        _TargetGraphic.DrawRectangle(_Pen, _DownPointRect.X, _DownPointRect.Y, _DownPointRect.Width, _DownPointRect.Height);
                        _Pen.Dispose();
                    }
                    #endregion

                    #region 已選取多個的情況標註
                    // With two or more selected, each selected drawing gets its own outline: the
                    // first in selection order uses SelectionColor with the 3/5 dash, the rest a
                    // gray 5/10 dash; a _Gap of 0 puts the outline right on CanvasArea.
                    if (_SelectedDrawingCollection.Count >= 2)
                    {
                        int _Count = 0;
                        _SelectedDrawingCollection.ForEach(delegate (Unit.Drawing _Unit)
                        {
                            var _Gap = 0;

                            var _Pen = new Pen(Color.FromArgb(150, 150, 150), 1);
                            _Pen.DashPattern = new float[] { 5, 10 };

                            if (_Count == 0)
                            {
                                _Pen.Dispose();
                                _Pen = new Pen(this.SelectionColor, 1);
                                _Pen.DashPattern = new float[] { 3, 5 };
                            }
                            _Count++;

                            _TargetGraphic.DrawRectangle(_Pen, _Unit.CanvasArea.X - _Gap, _Unit.CanvasArea.Y - _Gap, _Unit.CanvasArea.Width + (_Gap * 2), _Unit.CanvasArea.Height + (_Gap * 2));
                            _Pen.Dispose();
                        });
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception while drawing is shown on the canvas instead of escaping: the clip
                // bounds are filled white and the message and stack trace written in red inside
                // the requested area.
                _TargetGraphic.FillRectangle(new SolidBrush(System.Drawing.Color.White), _TargetGraphic.ClipBounds);
                _TargetGraphic.DrawString(string.Format("{0}\n{1}", ex.Message, ex.StackTrace), this.Font, new SolidBrush(System.Drawing.Color.Red), _Area);
            }
        }
        private bool DrawAreaUnit(Graphics _TargetGraphic, ref Rectangle _Area, Unit.Drawing _Unit, Canvas.CanvasLayer pLayer)
        {
            #region 勾選只繪製範圍內的項目
            // Clip culling applies only to layerless drawings and Default-type layers; drawings on
            // other layer types are always drawn. Returns false when a drawing was skipped.
            if (this.DrawVisibleOnly && (pLayer == null || pLayer.Type == LayerType.Default))
            {
                if (!_Unit.CanvasArea.IntersectsWith(_Area)) return false;
            }
            #endregion

            // ItemBeforeDrawing and ItemAfterDrawing bracket each painted drawing; the layer is
            // null for layerless ones.
            this.ItemBeforeDrawing(this, new ItemDrawingArgs(_Unit, pLayer));
            if (_Unit.CanvasBackgroundImage == null)
                _Unit.DrawArea(_TargetGraphic, _Unit.CanvasArea, new Point(), null, _Unit.Padding, pLayer);
            else
                _Unit.DrawArea(_TargetGraphic, _Unit.CanvasArea, new Point(), _Unit.CanvasBackgroundImage, _Unit.Padding, pLayer);
            this.ItemAfterDrawing(this, new ItemDrawingArgs(_Unit, pLayer));

            if (ShowUnitStatus)
            {
                // The lock icon is drawn at the drawing's top-left in its own size, only for
                // drawings both locked and selected, and the image obtained from the resource is
                // disposed after drawing.
                if (_Unit.Locked && this._SelectedDrawingCollection.Contains(_Unit))
                {
                    using (var _Locked = Properties.Resources.locked59) _TargetGraphic.DrawImage(_Locked, new System.Drawing.Rectangle(System.Drawing.Point.Round(_Unit.CanvasArea.Location), _Locked.Size));
                }
            }

            return true;
        }
        #endregion

        #region Variable               
        /// <summary>
        /// Event data for ItemBeforeDrawing and ItemAfterDrawing; Layer is null for drawings
        /// without a layer.
        /// </summary>
        public class ItemDrawingArgs : EventArgs
        {
            public Unit.Drawing Drawing = null;
            public Canvas.CanvasLayer Layer = null;
            public ItemDrawingArgs(Unit.Drawing pDrawing, Canvas.CanvasLayer pLayer)
            {
                Drawing = pDrawing;
                Layer = pLayer;
            }
        }
        #endregion

        #region Paint 顯示繪製項目
        private void Canvas_Paint(object sender, PaintEventArgs e)
        {
            // Guard against re-entrant painting: a Paint arriving while DrawCanvasPaint is still
            // running is dropped, not queued.
            if (_Painting) return;

            _Painting = true;
            DrawCanvasPaint(e);
            _Painting = false;
        }
        private bool _Painting = false;
        private void StartDrawCanvasPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Invoke runs the paint on the UI thread and blocks until it finishes; it does not
            // check the _Painting guard first.
            this.Invoke((System.Action)(() =>
            {
                _Painting = true;
                DrawCanvasPaint(e);
                _Painting = false;
            }));
        }
        private void DrawCanvasPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (this.DesignMode) return;
            // Nothing is drawn in the designer or while Main.IsReady is false.
            if (!Main.IsReady) return;

            // InitGraphics is raised outside the try block, so exceptions from its handlers
            // propagate; BeforePaint, drawing, AfterPaint and PaintFinished are covered by the
            // catch below.
            this.InitGraphics(this, e);
            try
            {
                this.BeforePaint(this, e);

                // Only the invalidated clip rectangle is passed in, which DrawVisibleOnly uses for
                // culling.
                this.DrawArea(e.Graphics, e.ClipRectangle);

                this.AfterPaint(this, e);
                // PaintFinished is raised only when painting and every handler before it completed
                // without an exception.
                this.PaintFinished(this, new EventArgs());
            }
            catch (Exception ex)
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.White), e.ClipRectangle);
                e.Graphics.DrawString(string.Format("{0}\n{1}", ex.Message, ex.StackTrace), this.Font, new SolidBrush(Color.Red), new PointF(10, 10));
            }
        }
        #endregion

        #region Copy Paste Unit
        public void CopySelectedToClipboard()
        {
            // Puts the list returned by GetSelectedUnitCollection, a new list, on the clipboard.
            Clipboard.SetDataObject(this.GetSelectedUnitCollection());
        }
        public void PasteFromClipboard()
        {
            var _Object = Clipboard.GetDataObject();
            // Reads the list back by its type; when the clipboard holds no such list nothing
            // happens.
            object _Copied = _Object.GetData(typeof(List<Unit.Drawing>));

            if (_Copied != null)
            {
                var _MemoryUnit = _Copied as List<Unit.Drawing>;
                _MemoryUnit.ForEach(delegate (Unit.Drawing _Unit)
                {
                    // Each entry is added as its Copy(), centred on the canvas and not selected,
                    // so pasted drawings stack at the centre; UnitCountChanged fires once per
                    // drawing.
                    AddUnit(_Unit.Copy(), true, false);
                });
            }
        }
        #endregion
    }
}
