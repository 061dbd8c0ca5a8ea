/*
 * Exercises the grid operations of DFS2_2016r on small hand-made grids, and a round trip through
 * two layers of a dfs3 file. Each in-memory test builds its grids with Grid, which fixes 100-unit
 * cells and the shared no-data marker, so results can be checked cell by cell against exact
 * values. The dfs3 test creates the file first, then sets the item, step and layer indexes before
 * each write or read.
 */
using System;
using System.Windows.Forms;
using DHI.Generic.MikeZero;
using EvnoMex;
using Xunit;

namespace EvnoMex.Tests
{
    /// <summary>
    /// Grid processing of DFS2_2016r and the dfs3 layers of DFS3_2016r
    /// </summary>
    public class GridTests
    {
        /// <summary>
        /// The no-data value of every grid built here; cells that should hold no data are asserted
        /// equal to it.
        /// </summary>
        const float No = -1e-35f;

        /// <summary>
        /// Rows come from the first array dimension and columns from the second, with 100-unit
        /// cells and northing 0, so Grid(100, ...) lies exactly one cell east of Grid(0, ...).
        /// </summary>
        static DFS2_2016r Grid(float easting, float[,] v)
        {
            return new DFS2_2016r { nY = v.GetLength(0), nX = v.GetLength(1), dX = 100, dY = 100, Easting = easting, Northing = 0, NoDataValue = No, Values = v };
        }

        [Fact]
        public void RegriddingOntoAGridOffsetByOneCell()
        {
            DFS2_2016r original = Grid(0, new float[,] { { 0, 1, 2 }, { 10, 11, 12 }, { 20, 21, 22 } });
            // Shifted one cell east, target column j covers source column j + 1, so the last
            // column of each row has no source and is expected as no data: three cells in all.
            DFS2_2016r nn = Grid(100, new float[3, 3]);
            nn.NearestNeighbor0(original);
            Assert.Equal(new float[,] { { 1, 2, No }, { 11, 12, No }, { 21, 22, No } }, nn.Values);
            // The range comes from data cells only: 1 and 22, not the no-data value.
            Assert.Equal(new[] { 1f, 22f }, new[] { nn.Vmin, nn.Vmax });
            Assert.Equal(3, nn.nNoData);
            DFS2_2016r bl = Grid(100, new float[3, 3]);
            bl.Bilinear0(original);
            // Target column 0 sits exactly on source column 1, so bilinear weights reduce to that
            // cell and give 11 with no blending.
            Assert.Equal(11f, bl.Values[1, 0], 4);
            Assert.Equal(22f, bl.Values[2, 1], 4);
        }

        [Fact]
        public void ExtrapolationFillsNoData()
        {
            DFS2_2016r g = Grid(0, new float[,] { { 4, No, No }, { No, No, 8 } });
            g.Extrapolation();
            // The expected values are those of the nearest data cell, e.g. cell (1, 1) is 1 cell
            // from the 8 and √2 from the 4.
            Assert.Equal(new float[,] { { 4, 4, 8 }, { 4, 8, 8 } }, g.Values);
            Assert.Equal(0, g.nNoData);
        }

        [Fact]
        public void GridCodesAndTheirIndexes()
        {
            DFS2_2016r g = Grid(0, new float[,] { { 3, 1.2f, No }, { 3, 7, 0.8f } });
            // Expected codes are the data values rounded and sorted without duplicates: 1.2 and
            // 0.8 both give 1, the two 3s give one code and no data gives none.
            int[] codes = g.GetGridCodesArray();
            Assert.Equal(new[] { 1, 3, 7 }, codes);
            int[] count;
            int[,] index = g.GetGridCodesIndexes(codes, out count);
            // Each cell holds the position of its code in codes, -1 for no data; count[k] is how
            // many cells carry codes[k].
            Assert.Equal(new[,] { { 1, 0, -1 }, { 1, 2, 0 } }, index);
            Assert.Equal(new[] { 2, 2, 1 }, count);
        }

        [Fact]
        public void PreviewIsAZoomedBitmap()
        {
            DFS2_2016r g = Grid(0, new float[,] { { 0, 1, 2 }, { 10, 11, No } });
            // A 3 by 2 grid drawn at 30 by 20 pixels; pixel (25, 5) falls in column 2 and the top
            // pixel row.
            g.GetPreview(30, 20, 0, 11, 0);
            Assert.Equal(new[] { 30, 20 }, new[] { g.Preview.Width, g.Preview.Height }); // 10 pixels a cell
            Assert.Equal(0, ((System.Drawing.Bitmap)g.Preview).GetPixel(25, 5).A); // the no-data cell, top right once reflected
        }

        [Fact]
        public void GridMatchOrMismatch()
        {
            DFS2_2016r a = Grid(0, new float[2, 3]), b = Grid(0, new float[2, 3]);
            Assert.True(a.CheckGridMatch(b));
            DFS2_2016r c = Grid(0, new float[2, 4]);
            c.nX = 4;
            bool ok = true;
            // ok starts true so the assertion proves the call ran and returned false; the single
            // text names the field and both values.
            var texts = FormHelper.Answer(() => ok = a.CheckGridMatch(c), null, DialogResult.OK);
            Assert.False(ok);
            Assert.Contains("nX: 3 != 4", Assert.Single(texts));
            DFS2_2016r d = Grid(0, new float[2, 3]);
            d.dY = 200;
            texts = FormHelper.Answer(() => ok = a.CheckGridMatch(d), null, DialogResult.OK);
            Assert.False(ok);
            Assert.Contains("dY: 100 != 200", Assert.Single(texts));
        }

        [Fact]
        public void Dfs3LayerIsWrittenAndReadBack()
        {
            DFS3_2016r d = new DFS3_2016r { FilePath = DfsTests.NewFolder(), FileName = "layers.dfs3" };
            d.nX = 3; d.nY = 2; d.nZ = 2; d.dX = d.dY = 100; d.dZ = 1;
            d.nT = 2; d.dT = 3600; d.T = new[] { new DateTime(2010, 1, 1), new DateTime(2010, 1, 1, 1, 0, 0) };
            d.NoDataValue = No;
            d.nI = 1; d.NameI = new[] { "Head" }; d.QuantityI = new[] { new eumQuantity { ItemInt = 1, UnitInt = 1 } };
            Assert.True(d.CreateEmptyFile("Layers", "Tests", 1, true, true));
            // Item 0, step 0, layer 1: the values of layer index 1 in Values3 are the ones
            // expected back.
            d.kI = 0; d.kT = 0; d.kZ = 1;
            d.Values3 = new float[2, 2, 3];
            for (int n = 0; n < 2; n++)
                for (int k = 0; k < 2; k++)
                    for (int j = 0; j < 3; j++) d.Values3[n, k, j] = n == 0 ? No : 10 * k + j;
            d.WriteMatrix(false, 50);
            d.ReadMatrix();
            Assert.Equal(new float[,] { { 0, 1, 2 }, { 10, 11, 12 } }, d.Values);
            d.kZ = 0;
            // With kZ at 0 the values must be layer 0, whose every cell is no data.
            d.GetValues();
            Assert.Equal(No, d.Values[1, 2]);
            d.kT = 1; d.kZ = 1;
            d.ReadMatrix();
            Assert.Equal(No, d.Values[0, 0]); // the second step keeps its no-data
            d.Close();

            DFS2_2016r d2 = new DFS2_2016r();
            // The copy takes the dfs3 grid size and step count and swaps the file extension to
            // dfs2.
            d2.Copy(d);
            Assert.Equal("layers.dfs2", d2.FileName);
            Assert.Equal(new[] { 3, 2, 2 }, new[] { d2.nX, d2.nY, d2.nT });
        }
    }
}
