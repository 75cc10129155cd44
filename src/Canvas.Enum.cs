/*
 * Declares the nested enums the canvas branches on: editing modes for the mouse handlers, layer
 * types for culling, and the handle directions used for resizing and cursor choice.
 */
namespace DraviNia
{
	/// <summary>
	/// Canvas的控制項
	/// </summary>
	public partial class Canvas : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Canvas編輯模式
		/// </summary>
		public enum Mode
		{
			Design = 0,
			Readonly = 1,
			SelectOnly = 2,
		}
        public enum LayerType
        {
            Default = 0,
            ClippingMask = 1,
            KnockoutMask = 2,
            MustSee = 3,
        }
        public enum Direction
        {
            None = 0,
            Left = 1,
            Right = 2,
            Top = 3,
            Bottom = 4,
            TopLeft = 5,
            TopRight = 6,
            BottomLeft = 7,
            BottomRight = 8,
            Center = 9,
        }
    }
}
