using System;
using System.Drawing;

namespace DraviNia.Unit
{
    /// <summary>
    /// 排料圖單元中的格子
    /// </summary>
    [Serializable]
    public class Cell
    {
        /// <summary>
        /// In canvas coordinates. The Drawing that holds the cell moves and scales it together
        /// with itself, so InvalidateCell can repaint exactly this area.
        /// </summary>
        public RectangleF Area { get; set; }
    }
}
