namespace DraviNia
{
    /// <summary>
    /// 程式狀態
    /// </summary>
    public static class Main
    {
        /// <summary>
        /// False until the host program sets it once its window is ready; the canvas paints
        /// nothing before then.
        /// </summary>
        public static bool IsReady { get; set; }
    }
}
