/*
 * Provides three bitmap properties, each of which returns a new 1x1 bitmap on every access.
 */
namespace Example.Properties
{
    // 指向性テストの画像 (空のプレースホルダ)
    internal class Resources
    {
        internal static System.Drawing.Bitmap direction { get { return new System.Drawing.Bitmap(1, 1); } }
        internal static System.Drawing.Bitmap direction2 { get { return new System.Drawing.Bitmap(1, 1); } }
        internal static System.Drawing.Bitmap direction3 { get { return new System.Drawing.Bitmap(1, 1); } }
    }
}
