/*
 * Maps the canvas's private mode and background properties onto the shared CanvasSetting object,
 * so replacing or editing Setting changes how the canvas paints and reacts to the mouse; it also
 * exposes the control-moving switch.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace DraviNia
{
    /// <summary>
    /// 排料圖的Canvas
    /// </summary>
    public partial class Canvas : UserControl
    {
        /// <summary>
        /// Public and replaceable; the wrapper properties read through it on each access, so a new
        /// instance takes effect on the next paint or mouse event.
        /// </summary>
        public CanvasSetting Setting = new CanvasSetting();
        /// <summary>
        /// Checked at the start of the mouse handlers: Readonly ignores presses, and SelectOnly
        /// only raises ItemClicked and ItemHover.
        /// </summary>
        Mode CanvasMode {
            get {
                return Setting.CanvasMode;
            }
            set {
                Setting.CanvasMode = value;
            }
        }
        bool CanvasDrawBackground {
            get {
                return Setting.CanvasDrawBackground;
            }
            set {
                Setting.CanvasDrawBackground = value;
            }
        }
        Image CanvasBackgroundImage {
            get {
                return Setting.CanvasBackgroundImage;
            }
            set {
                Setting.CanvasBackgroundImage = value;
            }
        }
        float CanvasBackgroundImageScale {
            get {
                return Setting.CanvasBackgroundImageScale;
            }
            set {
                Setting.CanvasBackgroundImageScale = value;
            }
        }
        int CanvasBackgroundImageX {
            get {
                return Setting.CanvasBackgroundImageX;
            }
            set {
                Setting.CanvasBackgroundImageX = value;
            }
        }
        int CanvasBackgroundImageY {
            get {
                return Setting.CanvasBackgroundImageY;
            }
            set {
                Setting.CanvasBackgroundImageY = value;
            }
        }
        System.Drawing.Color CanvasBackgroundColor {
            get {
                return Setting.CanvasBackgroundColor;
            }
            set {
                Setting.CanvasBackgroundColor = value;
            }
        }
        /// <summary>
        /// 控制Canvas移動模式，啟動後MouseDown到Move再到MouseUp範圍內的Canvas位置都會隨著變化
        /// </summary>
        public bool ControlMovingMode {
            get {
                return _ControlMovingMode;
            }
            // Toggling in either direction drops any half-finished control drag and updates the
            // cursor at once: SizeAll when on, DefaultCursor when off.
            set {
                _ControlMovingMode = value;
                _ControlMovingMouseDown = false;
                _ControlMovingLocation = Point.Empty;
                Cursor = GetDefaultCursor();
            }
        }

    }
}
