/*
 * Declares the canvas's appearance properties and the nested data types the rest of the control
 * uses. CanvasSetting holds the display settings reached through the Setting field, CanvasLayer
 * describes a layer that drawings join through a matching LayerKey, and ItemClickedArgs carries
 * the drawing, cell, mouse data and cursor for click and hover events. The settings and layer
 * classes are marked serializable; the attributes on the settings feed a property grid, while the
 * constructor supplies the actual starting values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Linq;

namespace DraviNia
{
    /// <summary>
    /// 排料圖canvas
    /// </summary>
    public partial class Canvas : UserControl
    {
        /// <summary>
        /// Placeholder legend; the attribute descriptions below carry the same text written out in
        /// full.
        /// </summary>
        private const string KeyRemark = "{p}: Product Key, {d}: Detail Key\n{k}: Cell Key, {r}: Row Key, {c}: Column Key, {n}: Cell Count, {s}: Status";

        /// <summary>
        /// 設定繪製選取區框線色彩
        /// </summary>
        public Color SelectionColor
        {
            get
            {
                return _SelectionColor;
            }
            // Storing a new color does not repaint; the color is used on the next paint for the
            // dashed selection box and for the first outline of a multi-selection.
            set
            {
                _SelectionColor = value;
            }
        }
        /// <summary>
        /// 設定繪製選取區角落圓點色彩
        /// </summary>
        public Color SelectionCornerColor
        {
            get
            {
                return _SelectionCornerColor;
            }
            // Fill and outline color of the eight resize handles; it takes effect on the next
            // paint.
            set
            {
                _SelectionCornerColor = value;
            }
        }
        /// <summary>
        /// 設定繪製顯示單身鎖定狀態,加選狀態...
        /// </summary>
        public bool ShowUnitStatus
        {
            get
            {
                return _ShowUnitStatus;
            }
            // When on, DrawAreaUnit puts a lock icon on each drawing that is both locked and
            // selected; changing it does not repaint.
            set
            {
                _ShowUnitStatus = value;
            }
        }

        #region Canvas Setting
        /// <summary>
        /// Canvas的設定
        /// </summary>
        [Serializable]
        public class CanvasSetting
        {
            /// <summary>
            /// DefaultValue only tells the property grid and designer serialization what counts as
            /// the default; the real starting values come from the constructor, which repeats them.
            /// Browsable(false) keeps this one out of the grid, and RefreshProperties.All makes the
            /// grid re-read every property after an edit.
            /// </summary>
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.Browsable(false)]
            [System.ComponentModel.DisplayName("Key Format")]
            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.DefaultValue("{p}.{d}.{k}")]
            [System.ComponentModel.Description("Set the key format of the canvas to identify the data\n{p}: Product Key, {d}: Detail Key\n{k}: Cell Key, {r}: Row Key, {c}: Column Key, {n}: Cell Count, {s}: Status")]
            public string CanvasKeyFormat { get; set; }

            [System.ComponentModel.Description("Set the caption format of the canvas to show the data\n(For Display Purpose Only)\n{p}: Product Key, {d}: Detail Key\n{k}: Cell Key, {r}: Row Key, {c}: Column Key, {n}: Cell Count, {s}: Status")]
            [System.ComponentModel.DisplayName("Caption Format")]
            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.DefaultValue("{p}{d}{k}")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            public string CanvasCaptionFormat { get; set; }

            /// <summary>
            /// Read by DrawArea through the canvas wrapper: when true the tiled board is painted
            /// and CanvasBackgroundColor is ignored.
            /// </summary>
            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.DisplayName("Draw Background")]
            [System.ComponentModel.Description("Draw the canvas board")]
            [System.ComponentModel.DefaultValue(true)]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            public bool CanvasDrawBackground { get; set; }

            /// <summary>
            /// Painted over the board or color and before any drawing, at the offset and scale
            /// below; null draws no image.
            /// </summary>
            [System.ComponentModel.Description("Set the background image")]
            [System.ComponentModel.DisplayName("Image")]
            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.DefaultValue(null)]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            public Image CanvasBackgroundImage { get; set; }

            /// <summary>
            /// Multiplies both image dimensions when DrawArea draws it; 1 draws it pixel for pixel,
            /// 0.5 at half size.
            /// </summary>
            [System.ComponentModel.DefaultValue(1f)]
            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.DisplayName("Image Scale")]
            [System.ComponentModel.Description("Set the drawing scale of the background image")]
            public float CanvasBackgroundImageScale { get; set; }

            /// <summary>
            /// Left edge, in canvas coordinates, where DrawArea places the background image; the Y
            /// property sets its top the same way.
            /// </summary>
            [System.ComponentModel.DisplayName("Location X")]
            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.DefaultValue(0)]
            [System.ComponentModel.Description("Set the left of the background image")]
            public int CanvasBackgroundImageX { get; set; }

            [System.ComponentModel.DefaultValue(0)]
            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.DisplayName("Location Y")]
            [System.ComponentModel.Description("Set the top of the background image")]
            public int CanvasBackgroundImageY { get; set; }

            /// <summary>
            /// Used only when the board is off; Transparent leaves the area unfilled.
            /// </summary>
            [System.ComponentModel.DisplayName("Background Color")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.DefaultValue(typeof(Color), "Transparent")]
            [System.ComponentModel.Description("Set the background color of the canvas")]
            [System.ComponentModel.Category("Canvas")]
            public Color CanvasBackgroundColor { get; set; }

            [System.ComponentModel.DisplayName("Tooltip Title Format")]
            [System.ComponentModel.Description("Set the tooltip title format of the canvas\n{p}: Product Key, {d}: Detail Key\n{k}: Cell Key, {r}: Row Key, {c}: Column Key, {n}: Cell Count, {s}: Status")]
            [System.ComponentModel.DefaultValue("{p}{d}{k} ({s})")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.Category("Canvas")]
            public string CanvasTooltipTitleFormat { get; set; }

            [System.ComponentModel.DefaultValue("")]
            [System.ComponentModel.DisplayName("Tooltip Format")]
            [System.ComponentModel.Description("Set the tooltip format of the canvas\n{p}: Product Key, {d}: Detail Key\n{k}: Cell Key, {r}: Row Key, {c}: Column Key, {n}: Cell Count, {s}: Status")]
            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            public string CanvasTooltipFormat { get; set; }

            [System.ComponentModel.DisplayName("Available Tooltip Format")]
            [System.ComponentModel.DefaultValue("(Available)")]
            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.Description("Set the available tooltip format of the canvas\n{p}: Product Key, {d}: Detail Key\n{k}: Cell Key, {r}: Row Key, {c}: Column Key, {n}: Cell Count, {s}: Status")]
            public string CanvasAvailableTooltipFormat { get; set; }

            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.DisplayName("Available Tooltip Title Format")]
            [System.ComponentModel.Description("Set the available tooltip title format of the canvas\n{p}: Product Key, {d}: Detail Key\n{k}: Cell Key, {r}: Row Key, {c}: Column Key, {n}: Cell Count, {s}: Status")]
            [System.ComponentModel.DefaultValue("{p}{d}{k}")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            public string CanvasAvailableTooltipTitleFormat { get; set; }

            /// <summary>
            /// A .NET custom date format string: four-digit year, two-digit month and day, with
            /// each '/' replaced by the current culture's date separator when formatted.
            /// </summary>
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.DefaultValue("yyyy/MM/dd")]
            [System.ComponentModel.Category("Canvas")]
            [System.ComponentModel.DisplayName("DateTime Format")]
            [System.ComponentModel.Description("Set the datetime format of the canvas")]
            public string CanvasDateTimeFormat { get; set; }

            /// <summary>
            /// The grid parses the default "0,-1" through the Point type converter, which matches
            /// the constructor's new Point(0, -1).
            /// </summary>
            [System.ComponentModel.Description("Set the location of the legend")]
            [System.ComponentModel.DefaultValue(typeof(Point), "0,-1")]
            [System.ComponentModel.DisplayName("Legend Location")]
            [System.ComponentModel.Category("Legend")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            public Point LegendPoint { get; set; }

            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.DefaultValue(true)]
            [System.ComponentModel.Category("Legend")]
            [System.ComponentModel.Description("Show the legend")]
            [System.ComponentModel.DisplayName("Show Legend")]
            public bool ShowLegend { get; set; }

            /// <summary>
            /// The font default is likewise parsed from text; the constructor creates a matching
            /// Verdana 12 pt regular font for every settings instance.
            /// </summary>
            [System.ComponentModel.Category("Legend")]
            [System.ComponentModel.Description("Set the font of the legend")]
            [System.ComponentModel.DisplayName("Legend Font")]
            [System.ComponentModel.DefaultValue(typeof(Font), "Verdana, 12pt")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            public Font LegendFont { get; set; }

            [System.ComponentModel.Description("Draw the legend top-to-down")]
            [System.ComponentModel.DefaultValue(false)]
            [System.ComponentModel.Category("Legend")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.DisplayName("Legend Top Down")]
            public bool LegendTopDown { get; set; }

            [System.ComponentModel.DefaultValue(false)]
            [System.ComponentModel.Description("Set the legend items with the same width")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.Category("Legend")]
            [System.ComponentModel.DisplayName("Same Width")]
            public bool LegendSameWidth { get; set; }

            [System.ComponentModel.DisplayName("Item Border")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.Category("Legend")]
            [System.ComponentModel.Description("Show the legend items border")]
            [System.ComponentModel.DefaultValue(true)]
            public bool LegendItemBorder { get; set; }

            /// <summary>
            /// Browsable(false) hides this setting from the grid, though the constructor still sets
            /// it to true.
            /// </summary>
            [System.ComponentModel.DisplayName("Legend Border")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.Browsable(false)]
            [System.ComponentModel.DefaultValue(true)]
            [System.ComponentModel.Category("Legend")]
            [System.ComponentModel.Description("Show the legend border")]
            public bool LegendBorder { get; set; }

            [System.ComponentModel.Description("Show the legend items image")]
            [System.ComponentModel.DefaultValue(true)]
            [System.ComponentModel.Category("Legend")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.DisplayName("Show Image")]
            public bool LegendShowImage { get; set; }

            [System.ComponentModel.DisplayName("Distance")]
            [System.ComponentModel.Category("Legend")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.Description("Set the distance between the legend items")]
            [System.ComponentModel.DefaultValue(5)]
            public int LegendDistance { get; set; }

            [System.ComponentModel.Description("Set the distance between the image and caption")]
            [System.ComponentModel.DefaultValue(0)]
            [System.ComponentModel.Category("Legend")]
            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.DisplayName("Image Distance")]
            public int LegendImageDistance { get; set; }

            [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
            [System.ComponentModel.DefaultValue(true)]
            [System.ComponentModel.DisplayName("Legend Floating")]
            [System.ComponentModel.Description("Set the legend floating")]
            [System.ComponentModel.Category("Legend")]
            public bool LegendFloating { get; set; }

            /// <summary>
            /// Excluded from serialization; after binary deserialization it holds default(Mode),
            /// which is Design, whatever mode it had when saved.
            /// </summary>
            [NonSerialized]
            public Mode CanvasMode = Mode.Design;

            /// <summary>
            /// 初始化
            /// </summary>
            public CanvasSetting()
            {
                // Sets the same values the DefaultValue attributes declare, so a fresh instance
                // shows every property as unchanged in a grid.
                this.CanvasKeyFormat = "{p}.{d}.{k}";
                this.CanvasCaptionFormat = "{p}{d}{k}";
                this.CanvasBackgroundImageScale = 1;
                this.CanvasBackgroundImage = null;
                this.CanvasMode = Canvas.Mode.Design;
                this.CanvasDrawBackground = true;
                this.CanvasBackgroundImageX = 0;
                this.CanvasBackgroundImageY = 0;
                this.CanvasBackgroundColor = Color.Transparent;
                this.CanvasTooltipTitleFormat = "{p}{d}{k} ({s})";
                this.CanvasTooltipFormat = "";
                this.CanvasAvailableTooltipFormat = "(Available)";
                this.CanvasAvailableTooltipTitleFormat = "{p}{d}{k}";
                this.CanvasDateTimeFormat = "yyyy/MM/dd";

                this.ShowLegend = true;
                this.LegendPoint = new Point(0, -1);
                this.LegendFont = new Font("Verdana", 12f, FontStyle.Regular);
                this.LegendTopDown = false;
                this.LegendSameWidth = false;
                this.LegendBorder = true;
                this.LegendItemBorder = true;
                this.LegendShowImage = true;
                this.LegendDistance = 5;
                this.LegendImageDistance = 0;
                this.LegendFloating = true;
            }
        }
        #endregion
        /// <summary>
        /// 畫布圖層
        /// </summary>
        [Serializable]
        public class CanvasLayer
        {
            /// <summary>
            /// Matched against each drawing's LayerKey ignoring case. An empty Key would make
            /// GetUnitCollection treat it as every drawing, so such a layer would gather all
            /// drawings when painted or removed.
            /// </summary>
            public string Key = "";
            /// <summary>
            /// 顯示的標題
            /// </summary>
            public string Caption = "";
            /// <summary>
            /// 該Layer的Type
            /// </summary>
            public LayerType Type = LayerType.Default;
            /// <summary>
            /// 是否顯示
            /// </summary>
            public bool Visible = true;
            /// <summary>
            /// 繪製Unit的預設面板，不顯示則只會顯示其他Layer所畫的內容
            /// </summary>
            public bool DrawUnit = true;
            /// <summary>
            /// 在此Layer的Unit會自動變色
            /// </summary>
            public bool HighlightUnit = false;
            /// <summary>
            /// Layer的狀態色
            /// </summary>
            public Color HighlightColor = Color.Red;
            public int DisplayOrder = 0;

            /// <summary>
            /// 初始化CanvasLayer
            /// </summary>
            /// <param name="pCaption"></param>
            /// <param name="pType"></param>
            /// <param name="pDrawUnit"></param>
            public CanvasLayer(string pCaption, LayerType pType = LayerType.Default, bool pDrawUnit = true, bool pHighlightUnit = false)
            {
                // The "n" format gives 32 hex digits without hyphens; each new layer gets its own
                // key, so layers with equal captions stay apart.
                this.Key = System.Guid.NewGuid().ToString("n");
                this.Caption = pCaption;
                this.Type = pType;
                this.DrawUnit = pDrawUnit;
                this.HighlightUnit = pHighlightUnit;
            }

            public override string ToString()
            {
                // List and combo controls show a layer by its caption through this override.
                return this.Caption;
            }
        }

        #region EventHandler       
        public class ItemClickedArgs : EventArgs
        {
            /// <summary>
            /// Null when the pointer is over no drawing; only hover events carry that case, since a
            /// click is reported only on a selectable drawing.
            /// </summary>
            public Unit.Drawing Drawing = null;
            /// <summary>
            /// Null when no cell is under the pointer; on hover it also stays null when the drawing
            /// is not selectable.
            /// </summary>
            public Unit.Cell Cell = null;
            public MouseEventArgs Args = null;
            /// <summary>
            /// Click events keep Cursors.Default; hover events start from the control's current
            /// cursor, and whatever a handler leaves here becomes the control's cursor.
            /// </summary>
            public System.Windows.Forms.Cursor Cursor = Cursors.Default;
            public ItemClickedArgs(Unit.Drawing pDrawing, Unit.Cell pCell, MouseEventArgs e)
            {
                Drawing = pDrawing;
                Cell = pCell;
                Args = e;
            }

            /// <summary>
            /// Used by MouseMove in select-only mode to pass the cursor already in effect, so hover
            /// handlers can see and replace it.
            /// </summary>
            public ItemClickedArgs(Unit.Drawing pDrawing, Unit.Cell pCell, MouseEventArgs e, System.Windows.Forms.Cursor pCursor)
            {
                Drawing = pDrawing;
                Cell = pCell;
                Args = e;
                this.Cursor = pCursor;
            }
        }
        #endregion
    }
}
