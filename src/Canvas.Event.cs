/*
 * Declares the canvas's public events and its DefaultCursor property. Every event starts with an
 * empty delegate, so the canvas raises them directly without null checks even when nobody has
 * subscribed.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace DraviNia
{
    /// <summary>
    /// 排料圖的Canvas
    /// </summary>
    public partial class Canvas : UserControl
    {
        public event System.EventHandler<DraviNia.Canvas.ItemDrawingArgs> ItemAfterDrawing = delegate { };
        public event System.EventHandler<DraviNia.Canvas.ItemDrawingArgs> ItemBeforeDrawing = delegate { };
        public event System.EventHandler ItemEndDrawing = delegate { };
        public event System.EventHandler ItemStartDrawing = delegate { };
        /// <summary>
        /// Raised before the paint's try block, so an exception in a handler here is not turned
        /// into the on-canvas error message.
        /// </summary>
        public event System.EventHandler<System.Windows.Forms.PaintEventArgs> InitGraphics = delegate { };
        public event System.EventHandler<System.Windows.Forms.PaintEventArgs> AfterPaint = delegate { };
        public event System.EventHandler<System.Windows.Forms.PaintEventArgs> BeforePaint = delegate { };
		/// <summary>
		/// 選取簽收單
		/// </summary>
		public event System.EventHandler UnitSelected = delegate { };
		/// <summary>
		/// 新增或是刪除簽收單
		/// </summary>
		public event System.EventHandler UnitCountChanged = delegate { };
		/// <summary>
		/// 繪製完成
		/// </summary>
		public event System.EventHandler PaintFinished = delegate { };
		/// <summary>
		/// 正在調整簽收單大小
		/// </summary>
		public event System.EventHandler ItemSizing = delegate { };
		/// <summary>
		/// 正在移動簽收單
		/// </summary>
		public event System.EventHandler ItemMoving = delegate { };
        /// <summary>
        /// 簽收單已調整大小
        /// </summary>
        public event System.EventHandler ItemSizeChanged = delegate { };
        /// <summary>
        /// 簽收單已移動
        /// </summary>
        public event System.EventHandler ItemLocationChanged = delegate { };
        Cursor _DefaultCursor;
        public event System.EventHandler<DraviNia.Canvas.ItemClickedArgs> ItemClicked = delegate { };
        /// <summary>
        /// Raised on every mouse move in select-only mode; a handler may change the args' Cursor,
        /// which the canvas then applies.
        /// </summary>
        public event System.EventHandler<DraviNia.Canvas.ItemClickedArgs> ItemHover = delegate { };
        /// <summary>
        /// Cursor shown when no handle or hover rule applies; GetDefaultCursor falls back to it
        /// outside control-moving mode, and the constructor sets it to Cursors.Default.
        /// </summary>
        public System.Windows.Forms.Cursor DefaultCursor {
            get {
                return _DefaultCursor;
            }
            set {
                _DefaultCursor = value;
            }
        }
    }
}
