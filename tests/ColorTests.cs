/*
 * Tests the two colour scales that map a value in a range to a colour, at the ends, in the middle
 * and above the range. Also tests the bitmaps built from a value grid, where cells holding the
 * no-data value become transparent pixels.
 */
using System.Drawing;
using EvnoMex;
using Xunit;

namespace EvnoMex.Tests
{
    public class ColorTests
    {
        static int[] Rgb(Color c) { return new[] { (int)c.R, c.G, c.B }; }

        [Fact]
        public void JetColoursAtTheEndsAndMiddle()
        {
            Assert.Equal(new[] { 0, 0, 128 }, Rgb(JetColor.Value2Jet(0, 0, 10)));     // dark blue
            Assert.Equal(new[] { 128, 255, 128 }, Rgb(JetColor.Value2Jet(5, 0, 10)));
            Assert.Equal(new[] { 128, 0, 0 }, Rgb(JetColor.Value2Jet(20, 0, 10)));    // above the range: dark red
            // The grid has 2 rows and 3 columns, so the bitmap is 3 wide and 2 high. Pixel (x, y)
            // comes from element [y, x], so (2, 0) is the -9 no-data cell and (1, 0) is the middle
            // value 5.
            Bitmap b = JetColor.GetBitMapJet(new float[,] { { 0, 5, -9 }, { 10, 10, 10 } }, 2, 3, -9, 0, 10);
            Assert.Equal(new[] { 3, 2 }, new[] { b.Width, b.Height });
            Assert.Equal(0, b.GetPixel(2, 0).A); // no-data is transparent
            Assert.Equal(new[] { 128, 255, 128 }, Rgb(b.GetPixel(1, 0)));
        }

        [Fact]
        public void MzColoursAtTheEndsAndMiddle()
        {
            MzColor mz = new MzColor();
            // The scale runs backwards over its 16 colours: the bottom of the range gets the last
            // colour and the top gets the first. The value 8 of 0..15 gets colour 7.
            Assert.Equal(new[] { 128, 0, 128 }, Rgb(MzColor.Value2Mz(0, 0, 15, ref mz)));  // last of the 16 colours
            Assert.Equal(new[] { 255, 0, 0 }, Rgb(MzColor.Value2Mz(15, 0, 15, ref mz)));   // first
            Assert.Equal(new[] { 0, 226, 55 }, Rgb(MzColor.Value2Mz(8, 0, 15, ref mz)));   // colour 7
            Bitmap b = MzColor.GetBitMapMz(new float[,] { { 15, -9 } }, 1, 2, -9, 0, 15);
            Assert.Equal(new[] { 2, 1 }, new[] { b.Width, b.Height });
            Assert.Equal(0, b.GetPixel(1, 0).A);
            Assert.Equal(new[] { 255, 0, 0 }, Rgb(b.GetPixel(0, 0)));
        }
    }
}
