namespace IxroVo
{
    public sealed partial class NSRectManaged
    {
        /// <summary>
        /// A class, so a rectangle passed along is shared, not copied.
        /// </summary>
        public int x;
        public int y;
        public int width;
        public int height;

        public NSRectManaged(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
