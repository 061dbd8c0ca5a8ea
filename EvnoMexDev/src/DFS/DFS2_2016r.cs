/*
 * Holds one two-dimensional gridded data file in memory and moves data between that file, a float
 * matrix and preview bitmaps. ReadHeader opens the file and fills the grid, time, projection and
 * item fields. ReadMatrix or ReadMatrix_dynamic then loads one item and time step, chosen by kI
 * and kT, into Values. Further methods resample Values from another grid, derive codes, selections
 * and previews, or write Values back through WriteMatrix after CreateEmptyFile has built a new
 * file. Values is indexed [row, column] and NoDataValue marks cells without data throughout, so
 * every method skips or produces that value rather than NaN.
 */
namespace EvnoMex
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using DHI.Generic.MikeZero;
	using DHI.Generic.MikeZero.DFS;
	using DHI.Generic.MikeZero.DFS.dfs123;
	using DHI.Projections;

	public class DFS2_2016r
	{
		/// <summary>
		/// File name and folder are kept apart; every file access joins them with Path.Combine.
		/// </summary>
		public string FileName;
		public string FilePath;
		public Dfs2File Dfs2File;
		public Dfs2Builder Builder;
		public int dataType;
		public int nX;
		public float X0;
		public float dX;
		public int nY;
		public float Y0;
		public float dY;
		public int nT;
		public double T0;
		public double dT;
		public System.DateTime[] T;
		public ProjectionType projectionType;
		public string ProjName;
		public double Longitude;
		public double Latitude;
		public double Orientation;
		public double Easting;
		public double Northing;
		public double Rotation;
		public double Southing;
		public Cartography MzCart;
		public float NoDataValue;
		/// <summary>
		/// Count of dynamic items; static items follow them in the combined index used by kI.
		/// </summary>
		public int nI;
		public string[] NameI;
		public eumQuantity[] QuantityI;
		public string[] ListI;
		public int nIs;
		public string[] NameIs;
		public eumQuantity[] QuantityIs;
		public string[] ListIs;
		public bool OkHeader;
		/// <summary>
		/// kI selects the item, with values at or above nI meaning static item kI - nI; kT is the
		/// zero-based time step.
		/// </summary>
		public int kI, kT;
		/// <summary>
		/// Grid values as [iy, ix], rows first; ReadMatrix, WriteMatrix and the resampling methods
		/// all share this layout.
		/// </summary>
		public float[,] Values;
		public bool OkValues;
		public float Vmin, Vmax;
		public int nNoData;
		public Image Preview;
		/// <summary>
		/// For each grid column or row, the pixel offset in Preview that GetPreview assigns to it.
		/// </summary>
		public int[] PreviewKXc, PreviewKYc;

		/// <summary>
		/// Starts with no open file and both status flags false, so ReadHeader must succeed before
		/// values can be read.
		/// </summary>
		public DFS2_2016r()
		{
			this.Dfs2File = null;
			this.Builder = null;
			this.dataType = 0;
			this.nI = 0;
			this.nIs = 0;
			this.nT = 0;
			this.T0 = 0.0d;
			this.nX = 0;
			this.nY = 0;
			this.projectionType = ProjectionType.Undefined;
			this.ProjName = "NON-UTM";
			this.OkHeader = false;
			this.OkValues = false;
		}
		/// <summary>
		/// Clone this DFS2 object
		/// </summary>
		public DFS2_2016r Clone()
		{
			// A shallow copy: arrays, the open file, the builder, the cartography object and the
			// bitmap are shared by reference, so changing Values in one object also changes it in
			// the other.
			DFS2_2016r R = new DFS2_2016r();
			R.FileName = FileName;
			R.FilePath = FilePath;
			R.Dfs2File = Dfs2File;
			R.Builder = Builder;
			R.dataType = dataType;
			R.nX = nX;
			R.X0 = X0;
			R.dX = dX;
			R.nY = nY;
			R.Y0 = Y0;
			R.dY = dY;
			R.nT = nT;
			R.T0 = T0;
			R.dT = dT;
			R.T = T;
			R.projectionType = projectionType;
			R.ProjName = ProjName;
			R.Longitude = Longitude;
			R.Latitude = Latitude;
			R.Orientation = Orientation;
			R.Easting = Easting;
			R.Northing = Northing;
			R.Rotation = Rotation;
			R.Southing = Southing;
			R.MzCart = MzCart;
			R.NoDataValue = NoDataValue;
			R.nI = nI;
			R.NameI = NameI;
			R.QuantityI = QuantityI;
			R.ListI = ListI;
			R.nIs = nIs;
			R.NameIs = NameIs;
			R.QuantityIs = QuantityIs;
			R.ListIs = ListIs;
			R.OkHeader = OkHeader;
			R.kI = kI;
			R.kT = kT;
			R.Values = Values;
			R.OkValues = OkValues;
			R.Vmin = Vmin;
			R.Vmax = Vmax;
			R.nNoData = nNoData;
			R.Preview = Preview;
			return R;
		}
		/// <summary>
		/// Copy content of another DFS2 object
		/// </summary>
		public void Copy(DFS2_2016r source)
		{
			// Same shallow sharing as Clone; the open file and builder of source become shared by
			// both objects.
			this.FileName = source.FileName;
			this.FilePath = source.FilePath;
			this.Dfs2File = source.Dfs2File;
			this.Builder = source.Builder;
			this.dataType = source.dataType;
			this.nX = source.nX;
			this.X0 = source.X0;
			this.dX = source.dX;
			this.nY = source.nY;
			this.Y0 = source.Y0;
			this.dY = source.dY;
			this.nT = source.nT;
			this.T0 = source.T0;
			this.dT = source.dT;
			this.T = source.T;
			this.projectionType = source.projectionType;
			this.ProjName = source.ProjName;
			this.Longitude = source.Longitude;
			this.Latitude = source.Latitude;
			this.Orientation = source.Orientation;
			this.Easting = source.Easting;
			this.Northing = source.Northing;
			this.Rotation = source.Rotation;
			this.Southing = source.Southing;
			this.MzCart = source.MzCart;
			this.NoDataValue = source.NoDataValue;
			this.nI = source.nI;
			this.NameI = source.NameI;
			this.QuantityI = source.QuantityI;
			this.ListI = source.ListI;
			this.nIs = source.nIs;
			this.NameIs = source.NameIs;
			this.QuantityIs = source.QuantityIs;
			this.ListIs = source.ListIs;
			this.OkHeader = source.OkHeader;
			this.kI = source.kI;
			this.kT = source.kT;
			this.Values = source.Values;
			this.OkValues = source.OkValues;
			this.Vmin = source.Vmin;
			this.Vmax = source.Vmax;
			this.nNoData = source.nNoData;
			this.Preview = source.Preview;
		}
		public void Copy(DFS3_2016r source)
		{
			// Keeps the base name and swaps the extension, so "a.dfs3" becomes "a.dfs2"; Dfs2File
			// and Builder are left as they were.
			this.FileName = Path.GetFileNameWithoutExtension(source.FileName) + ".dfs2";
			this.FilePath = source.FilePath;
			this.dataType = source.dataType;
			this.nX = source.nX;
			this.X0 = source.X0;
			this.dX = source.dX;
			this.nY = source.nY;
			this.Y0 = source.Y0;
			this.dY = source.dY;
			this.nT = source.nT;
			this.T0 = source.T0;
			this.dT = source.dT;
			this.T = source.T;
			this.projectionType = source.projectionType;
			this.ProjName = source.ProjName;
			this.Longitude = source.Longitude;
			this.Latitude = source.Latitude;
			this.Orientation = source.Orientation;
			this.Easting = source.Easting;
			this.Northing = source.Northing;
			this.Rotation = source.Rotation;
			this.Southing = source.Southing;
			this.MzCart = source.MzCart;
			this.NoDataValue = source.NoDataValue;
			this.nI = source.nI;
			this.NameI = source.NameI;
			this.QuantityI = source.QuantityI;
			this.ListI = source.ListI;
			this.nIs = source.nIs;
			this.NameIs = source.NameIs;
			this.QuantityIs = source.QuantityIs;
			this.ListIs = source.ListIs;
			this.OkHeader = source.OkHeader;
			this.kI = source.kI;
			this.kT = source.kT;
			this.Values = source.Values;
			this.OkValues = source.OkValues;
			this.Vmin = source.Vmin;
			this.Vmax = source.Vmax;
			this.nNoData = source.nNoData;
			this.Preview = source.Preview;
		}
		public string ToStr()
		{
			// Builds a multi-line diagnostic dump; it prints one line per cell, so the text grows
			// with nX * nY, and it needs T to hold at least nT entries.
			string R = "";
			R = R + "FileName = " + this.FileName + System.Environment.NewLine;
			R = R + "FilePath = " + this.FilePath + System.Environment.NewLine;
			if (this.Dfs2File == null)
				R = R + "dfs2File = null" + System.Environment.NewLine;
			else
				R = R + "dfs2File = NOT null" + System.Environment.NewLine;
			if (this.Builder == null)
				R = R + "builder = null" + System.Environment.NewLine;
			else
				R = R + "builder = NOT null" + System.Environment.NewLine;
			R = R + "dataType = " + this.dataType.ToString( "0") + System.Environment.NewLine;
			R = R + "nX = " + this.nX.ToString("0") + System.Environment.NewLine;
			R = R + "X0 = " + this.X0.ToString() + System.Environment.NewLine;
			R = R + "dX = " + this.dX.ToString() + System.Environment.NewLine;
			R = R + "nY = " + this.nY.ToString("0") + System.Environment.NewLine;
			R = R + "Y0 = " + this.Y0.ToString() + System.Environment.NewLine;
			R = R + "dY = " + this.dY.ToString() + System.Environment.NewLine;
			R = R + "nT = " + this.nT.ToString("0") + System.Environment.NewLine;
			R = R + "T0 = " + this.T0.ToString() + System.Environment.NewLine;
			R = R + "dT = " + this.dT.ToString() + System.Environment.NewLine;
			for (int t = 0; t < nT; t++)
				R = R + "T[" + t.ToString("0") + "] = " + T[t].ToString(CultureInfo.CurrentCulture) + System.Environment.NewLine;
			R = R + "ProjectionType = " + this.projectionType.ToString() + System.Environment.NewLine;
			R = R + "ProjName = " + this.ProjName + System.Environment.NewLine;
			R = R + "Longitude = " + this.Longitude.ToString() + System.Environment.NewLine;
			R = R + "Latitude = " + this.Latitude.ToString() + System.Environment.NewLine;
			R = R + "Orientation = " + this.Orientation.ToString() + System.Environment.NewLine;
			R = R + "Easting = " + this.Easting.ToString() + System.Environment.NewLine;
			R = R + "Northing = " + this.Northing.ToString() + System.Environment.NewLine;
			R = R + "Rotation = " + this.Rotation.ToString() + System.Environment.NewLine;
			R = R + "Southing = " + this.Southing.ToString() + System.Environment.NewLine;
			R = R + "MzCart = " + this.MzCart + System.Environment.NewLine;
			R = R + "NODATA_value = " + this.NoDataValue.ToString() + System.Environment.NewLine;
			R = R + "nI = " + this.nI.ToString("0") + System.Environment.NewLine;
			for (int i = 0; i < nI; i++)
			{
				R = R + "nameI[" + i.ToString("0") + "] = " + NameI[i] + System.Environment.NewLine;
				R = R + "QuantityI[" + i.ToString("0") + "] = " + QuantityI[i] + System.Environment.NewLine;
			}
			R = R + "nIs = " + this.nIs.ToString("0") + System.Environment.NewLine;
			for (int i = 0; i < nIs; i++)
			{
				R = R + "nameIs[" + i.ToString("0") + "] = " + NameIs[i] + System.Environment.NewLine;
				R = R + "QuantityIs[" + i.ToString("0") + "] = " + QuantityIs[i] + System.Environment.NewLine;
				R = R + "listIs[" + i.ToString("0") + "] = " + ListIs[i] + System.Environment.NewLine;
			}
			R = R + "okHeader = " + this.OkHeader.ToString() + System.Environment.NewLine;
			R = R + "kI = " + this.kI.ToString("0") + System.Environment.NewLine;
			R = R + "kT = " + this.kT.ToString("0") + System.Environment.NewLine;
			if (Values != null)
			{
				// Columns form the outer loop here, so cells are listed column by column even
				// though the labels show [row, column].
				for (int ix = 0; ix < nX; ix++)
				for (int iy = 0; iy < nY; iy++)
					R = R + "Values[" + iy.ToString("0") + "," + ix.ToString("0") + "] = " + Values[iy,ix].ToString() + System.Environment.NewLine;
			}
			else
				R = R + "Values = null" + System.Environment.NewLine;
			R = R + "okValues = " + this.OkValues.ToString() + System.Environment.NewLine;
			R = R + "vmin = " + this.Vmin.ToString() + System.Environment.NewLine;
			R = R + "vmax = " + this.Vmax.ToString() + System.Environment.NewLine;
			R = R + "nNODATA = " + this.nNoData.ToString() + System.Environment.NewLine;
			return R;
		}
		/// <summary>
		/// Read the header of the file FilePath\FileName; okEdit opens it to be rewritten step by step
		/// </summary>
		public void ReadHeader(bool okClose, bool okEdit)
		{
			// Reset first so a failure anywhere below leaves OkHeader false.
			OkHeader = false;
			try
			{
				string path = Path.Combine(FilePath, FileName);
				// okEdit opens the file for in-place rewriting; otherwise it is opened read-only.
				Dfs2File = okEdit ? DfsFileFactory.Dfs2FileOpenEdit(path) : DfsFileFactory.Dfs2FileOpen(path);
				IDfsFileInfo info = Dfs2File.FileInfo;
				dataType = info.DataType;
				DfsSpatialAxis axis = Dfs2File.SpatialAxis;
				nX = axis.XCount;
				X0 = (float)axis.X0;
				dX = (float)axis.Dx;
				nY = axis.YCount;
				Y0 = (float)axis.Y0;
				dY = (float)axis.Dy;
				nT = info.TimeAxis.NumberOfTimeSteps;
				T0 = info.TimeAxis.StartTimeOffset;
				dT = info.TimeAxis.TimeStep;
				// Each time step becomes a calendar date in seconds after StartDateTime; with T0 =
				// 0 and dT = 3600, T[2] is two hours after the start.
				T = new DateTime[nT];
				for (int t = 0; t < nT; t++)
					T[t] = info.TimeAxis.StartDateTime.AddSeconds(T0 + t * dT);
				projectionType = info.Projection.Type;
				ProjName = info.Projection.WKTString;
				Longitude = info.Projection.Longitude;
				Latitude = info.Projection.Latitude;
				Orientation = info.Projection.Orientation;
				// The origin longitude and latitude are projected to give Easting and Northing,
				// which CheckGridMatch and the offset-based resampling methods compare.
				MzCart = new Cartography(ProjName, Longitude, Latitude, Orientation);
				MzCart.Geo2Proj(Longitude, Latitude, out Easting, out Northing);
				NoDataValue = info.DeleteValueFloat;
				nI = Dfs2File.ItemInfo.Count;
				NameI = new string[nI];
				QuantityI = new eumQuantity[nI];
				for (int i = 0; i < nI; i++)
				{
					NameI[i] = Dfs2File.ItemInfo[i].Name;
					QuantityI[i] = Dfs2File.ItemInfo[i].Quantity;
				}
				nIs = 0;
				while (Dfs2File.ReadStaticItem(nIs + 1) != null) nIs++;
				NameIs = new string[nIs];
				QuantityIs = new eumQuantity[nIs];
				for (int i = 0; i < nIs; i++)
				{
					DfsStaticItem staticItem = Dfs2File.ReadStaticItem(i + 1);
					NameIs[i] = staticItem.Name;
					QuantityIs[i] = staticItem.Quantity;
				}
				OkHeader = true;
				// Pass okClose as false when ReadMatrix or WriteMatrix will follow, since both use
				// the open Dfs2File.
				if (okClose) Close();
			}
			catch
			{
				// Any exception during reading closes the file and leaves OkHeader false; the
				// exception itself is not passed on.
				Close();
				OkHeader = false;
			}
		}
		public void ReadMatrix_dynamic()
		{
			// Item numbers are 1-based, hence kI + 1; only dynamic float items can be read here.
			IDfsItemData2D<float> item = (IDfsItemData2D<float>)Dfs2File.ReadItemTimeStep(kI + 1, kT);
			float[,] AZ = item.To2DArray();
			Values = new float[nY, nX];
			for (int iy = 0; iy < nY; iy++)
			for (int ix = 0; ix < nX; ix++)
			{
				// The array from To2DArray is indexed [ix, iy], so it is transposed into the [iy,
				// ix] layout of Values.
				Values[iy,ix] = AZ[ix,iy];
				if (Single.IsNaN(Values[iy,ix])) Values[iy,ix] = NoDataValue;
			}
			OkValues = true;
		}
		public void ReadMatrix()
		{
			Array AZ;
			// kI below nI selects dynamic item kI + 1 at step kT; otherwise static item kI - nI +
			// 1, so with nI = 2 and kI = 3 static item 2 is read.
			if (kI < nI)
				AZ = ((IDfsItemData)Dfs2File.ReadItemTimeStep(kI + 1, kT)).Data;
			else
				AZ = Dfs2File.ReadStaticItem(kI - nI + 1).Data;
			Values = new float[nY, nX];
			int cs = 0;
			for (int iy = 0; iy < nY; iy++)
			for (int ix = 0; ix < nX; ix++)
			{
				// The flat data is read row by row, so cs equals iy * nX + ix, the same order
				// WriteMatrix uses.
				Values[iy,ix] = Convert.ToSingle(AZ.GetValue(cs));
				if (Single.IsNaN(Values[iy,ix])) Values[iy,ix] = NoDataValue;
				cs = cs + 1;
			}
			OkValues = true;
		}
		public void Close()
		{
			// Errors from closing are swallowed, and Dfs2File keeps its reference afterwards.
			if (Dfs2File != null)
			{
				try
				{
					Dfs2File.Close();
				}
				catch {}
			}
		}
		public void GetSouthing()
		{
			// With Northing 1000, dY 10 and nY 50 this gives 1500.
			Southing = Northing + dY * nY;
		}
		public void GetParam()
		{
			// Needs Values loaded; stores the extremes and the count returned by Math2D.GetMinMax,
			// with NoDataValue passed for skipping.
			nNoData = Math2D.GetMinMax(Values, NoDataValue, out Vmin, out Vmax);
		}
		public void GetPreview(int nXmax, int nYmax, float zmin, float zmax, int opColor)
		{
			// The zoom factor is the whole-pixel scale that fits the grid into nXmax by nYmax;
			// with 800 by 600 for 100 columns and 200 rows the ratios are 8 and 3, so d is 3.
			double[] SD = { (double)nYmax / nY, (double)nXmax / nX };
			int d = (int)Math.Round(SD.Min());
			float[,] z1 = Math2D.Reflection(Values, nY, nX, true, false);
			// A factor below 2, including 0 when the grid is larger than the area, means no zoom
			// and one pixel per cell.
			if (d > 1)
				 z1 = Math2D.ZoomIn(z1, nY, nX, d);
			else
				d = 1;
			Bitmap bitmap;
			if (opColor == 0)
				bitmap = JetColor.GetBitMapJet(z1, nY * d, nX * d, NoDataValue, zmin, zmax);
			else
				bitmap = MzColor.GetBitMapMz(z1, nY * d, nX * d, NoDataValue, zmin, zmax);
			PreviewKXc = Math1D.Uniform(nX, -1);
			PreviewKYc = Math1D.Uniform(nY, -1);
			// Each column is written d times, so the last pixel of the group wins; with d = 4,
			// column 0 gets Truncate(3 + 2) = 5.
			for (int ix = 0; ix < nX * d; ix++)
				PreviewKXc[ix / d] = (int)Math.Truncate(ix + d / 2.0d);
			for (int iy = 0; iy < nY * d; iy++)
				PreviewKYc[nY - 1 - iy / d] = (int)Math.Ceiling(iy + d / 2.0d);
			Preview = bitmap;
		}
		public void GetPreview(int nXmax, float x0r, float x1r, int nYmax, float y0r, float y1r, float zmin, float zmax, int opColor)
		{
			// An empty grid gives no preview, which also avoids dividing by zero below.
			if ((nX == 0) || (nY == 0))
			{
				Preview = null;
			}
			else
			{
				float[,] z1 = Math2D.Reflection(Values, nY, nX, true, false);
				// The zoom makes the visible fraction fill the target size; with nXmax 800, x0r
				// 0.25, x1r 0.75 and nX 100 the ratio is 800 / 0.5 / 100 = 16.
				float[] SD = { nYmax / (y1r - y0r) / nY, nXmax / (x1r - x0r) / nX };
				int d = (int)Math.Round(SD.Min());
				if (d > 1)
				{
					// Limits d so that d * nX and d * nY still fit in an int, which the pixel
					// bounds below rely on.
					if ((long)d * nX > Int32.MaxValue) d = Int32.MaxValue / nX;
					if ((long)d * nY > Int32.MaxValue) d = Int32.MaxValue / nY;
					z1 = Math2D.ZoomIn(z1, nY, nX, d);
				}
				else
				{
					d = 1;
				}
				// The fractions become pixel bounds in the zoomed image; with nX * d = 1600, x0r
				// 0.25 and x1r 0.75 the columns run from 400 to 1199.
				int iXmin = (int)Math.Round(nX * d * x0r);
				int iXmax = (int)Math.Round(nX * d * x1r) - 1;
				int iYmin = (int)Math.Round(nY * d * y0r);
				int iYmax = (int)Math.Round(nY * d * y1r) - 1;
				Bitmap bitmap;
				if (opColor == 0)
					bitmap = JetColor.GetBitMapJet(z1, iYmin, iYmax, iXmin, iXmax, NoDataValue, zmin, zmax);
				else
					bitmap = MzColor.GetBitMapMz(z1, iYmin, iYmax, iXmin, iXmax, NoDataValue, zmin, zmax);
				PreviewKXc = Math1D.Uniform(nX, -1);
				PreviewKYc = Math1D.Uniform(nY, -1);
				// Offsets are measured from the first visible pixel, so they match the cropped
				// bitmap; grid cells outside the window keep the value set by Math1D.Uniform.
				for (int ix = iXmin; ix <= iXmax; ix++)
					PreviewKXc[ix / d] = (int)Math.Truncate(ix - iXmin + d / 2.0d);
				for (int iy = iYmin; iy <= iYmax; iy++)
					PreviewKYc[nY - 1 - iy / d] = (int)Math.Ceiling(iy - iYmin + d / 2.0d);
				Preview = bitmap;
			}
		}
		public bool CreateEmptyFile(string fileTitle, string appTitle, int appVersionNo, bool okForceOverWrite, bool okFillNoDataValues)
		{
			// check if the file already exist
			if (File.Exists(Path.Combine(FilePath, FileName)))
			{
				if (!okForceOverWrite)
				{
					// Unless overwriting is forced, the user is asked, and a No answer leaves the
					// existing file untouched.
					if (MessageBox.Show("Do you want to overwrite the file " + FileName + System.Environment.NewLine + "at " + FilePath, "Overwrite file notification", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.No)
					{
						return false;
					}
				}
				try
				{
					File.Delete(Path.Combine(FilePath, FileName));
				}
				catch
				{
					// A file that cannot be deleted ends the method with false before anything is
					// built.
					return false;
				}
			}
			// create
			DfsFactory dfsFactory = new DfsFactory();
			// The new file takes its type, projection, time axis, grid and no-data value from this
			// object's fields; T must hold at least one entry, since T[0] is read before the try
			// block.
			Builder = Dfs2Builder.Create(fileTitle, appTitle, appVersionNo);
			Builder.SetDataType(dataType);
			Builder.SetGeographicalProjection(dfsFactory.CreateProjectionGeoOrigin(ProjName, Longitude, Latitude, Orientation));
			Builder.SetTemporalAxis(dfsFactory.CreateTemporalEqCalendarAxis(eumUnit.eumUsec, T[0], T0, dT));
			Builder.SetSpatialAxis(dfsFactory.CreateAxisEqD2(eumUnit.eumUmeter, nX, X0, dX, nY, Y0, dY));
			Builder.DeleteValueFloat = NoDataValue;
			Builder.AddCustomBlock(dfsFactory.CreateCustomBlock("M21_Misc", new float[] { (float)Orientation, 0.2f, -dX, 10, 0, 0, 0 }));
			for (int i = 0; i < nI; i++)
			{
				// Blank item names are replaced in NameI with zero-based labels, so the first
				// unnamed item becomes "Item 0".
				if (NameI[i] == null || NameI[i].Length == 0) NameI[i] = "Item " + i.ToString();
				Builder.AddDynamicItem(NameI[i], QuantityI[i], DfsSimpleType.Float, DataValueType.Instantaneous);
			}
			// try
			try
			{
				Builder.CreateFile(Path.Combine(FilePath, FileName));
				// Without filling, only the file is created and Dfs2File is not set by this
				// method.
				if (okFillNoDataValues)
				{
					// fill with no data values
					Array AZ = new float[nX * nY];
					for (int i = 0; i < AZ.Length; i++)
						AZ.SetValue(NoDataValue, i);
					for (int i = 0; i < nIs; i++)
						Builder.AddStaticItem(NameIs[i], QuantityIs[i], AZ);
					Dfs2File = Builder.GetFile();
					try
					{
						// Every dynamic item at every time step is written with the same
						// all-no-data array, giving nI * nT writes.
						for (int k = 0; k < nI; k++)
						for (int t = 0; t < nT; t++)
							Dfs2File.WriteItemTimeStepNext(t * dT, AZ);
					}
					finally
					{
						Dfs2File.Close();
					}
					// The file is reopened for editing so later WriteMatrix calls have an open
					// file.
					Dfs2File = DfsFileFactory.Dfs2FileOpenEdit(Path.Combine(FilePath, FileName));
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		public void WriteMatrix(bool okCodeVerified, int nMaxFree)
		{
			if (Values != null)
			{
				Array AZ = new float[nX * nY];
				int s = 0;
				for (int iy = 0; iy < nY; iy++)
				for (int ix = 0; ix < nX; ix++)
				{
					float v = Values[iy, ix];
					// Without verification only the top-left nMaxFree by nMaxFree block keeps its
					// values; with nMaxFree 50 the cell at ix 60, iy 10 is written as no-data.
					if ((okCodeVerified || ((ix < nMaxFree) && (iy < nMaxFree))) && (v != NoDataValue)) 
						AZ.SetValue(v, s);
					else
						AZ.SetValue(NoDataValue, s);
					s = s + 1;
				}
				// A dynamic item is written as the next time step at time kT * dT; a static item
				// is added through the builder using index kI - nI.
				if (kI < nI)
					Dfs2File.WriteItemTimeStepNext(kT * dT, AZ);
				else
				{
					int l = kI - nI;
					Builder.AddStaticItem(NameIs[l], QuantityIs[l], AZ);
				}
			}
		}
		public bool CheckGridMatch(DFS2_2016r other)
		{
			string s = "";
			bool R;
			// Projection names are compared ignoring case, and a null ProjName would throw here.
			if (!ProjName.Equals(other.ProjName, StringComparison.OrdinalIgnoreCase))
				s = s + System.Environment.NewLine + "Projection: " + ProjName + " != " + other.ProjName;
			// Orientation, origin and cell sizes must agree within 0.1, while cell counts must be
			// equal.
			if (Math.Abs(Orientation - other.Orientation) > 0.1)
				s = s + System.Environment.NewLine + "Orientation: " + Orientation.ToString() + " != " + other.Orientation.ToString();
			if (Math.Abs(Easting - other.Easting) > 0.1)
				s = s + System.Environment.NewLine + "Easting: " + Easting.ToString() + " != " + other.Easting.ToString();
			if (Math.Abs(Northing - other.Northing) > 0.1)
				s = s + System.Environment.NewLine + "Northing: " + Northing.ToString() + " != " + other.Northing.ToString();
			if (nX != other.nX)
				s = s + System.Environment.NewLine + "nX: " + nX.ToString() + " != " + other.nX.ToString();
			if (nY != other.nY)
				s = s + System.Environment.NewLine + "nY: " + nY.ToString() + " != " + other.nY.ToString();
			if (Math.Abs(dX - other.dX) > 0.1)
				s = s + System.Environment.NewLine + "dX: " + dX.ToString() + " != " + other.dX.ToString();
			if (Math.Abs(dY - other.dY) > 0.1)
				s = s + System.Environment.NewLine + "dY: " + dY.ToString() + " != " + other.dY.ToString();
			// An empty mismatch text means the grids agree; otherwise every difference is shown to
			// the user in one message box.
			R = s.Length == 0;
			if (!R)
			{
				s = "Grid mismatch between:" + 
				System.Environment.NewLine + System.Environment.NewLine + 
				FileName + 
				System.Environment.NewLine + System.Environment.NewLine + 
				"and" +
				System.Environment.NewLine + System.Environment.NewLine + 
				other.FileName + 
				System.Environment.NewLine +  s;
				MessageBox.Show(s, "Error message", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return R;
		}
		public void NearestNeighbor0(DFS2_2016r original)
		{
			GetSouthing(); original.GetSouthing();
			// The target origin is given as an offset from the source origin in projected units,
			// which assumes both grids use the same projection.
			Values = Math2D.NearestNeighbor(
				original.Values, original.nY, original.nX, 0, original.dY, 0, original.dX, original.NoDataValue,
				nY, nX, Convert.ToSingle(Northing - original.Northing), dY, Convert.ToSingle(Easting - original.Easting), dX, NoDataValue);
			GetParam();
			OkValues = true;
		}
		public void Bilinear0(DFS2_2016r original)
		{
			GetSouthing(); original.GetSouthing();
			Values = Math2D.Bilinear(
				original.Values, original.nY, original.nX, 0, original.dY, 0, original.dX, original.NoDataValue,
				nY, nX, Convert.ToSingle(Northing - original.Northing), dY, Convert.ToSingle(Easting - original.Easting), dX, NoDataValue);
			GetParam();
			OkValues = true;
		}
		public void Extrapolation()
		{
			// Grids of more than 40000 cells use NearestNeighborFilling; 200 by 200 still uses the
			// S variant, 201 by 200 does not.
			Values = ((long)nY * nX > 40000) 
				? Math2D.NearestNeighborFilling(Values, nY, nX, NoDataValue) 
				: Math2D.NearestNeighborFillingS(Values, nY, nX, NoDataValue);
			GetParam();
			OkValues = true;
		}
		public void NearestNeighbor(DFS2_2016r original)
		{
			// Cells start as no-data and stay so when their source point falls outside the
			// original grid or on a no-data cell.
			Values = Math2D.Uniform(nY, nX, NoDataValue);
			for (int iy = 0; iy < nY; iy++)
			{
				// Cell centres are placed at half a cell from the grid origin, in the grid's own
				// coordinates.
				double y = dY * (iy + 0.5);
				for (int ix = 0; ix < nX; ix++)
				{
					// for this output pixel
					double x = dX * (ix + 0.5);
					double lon, lat;
					// Each target centre goes through longitude and latitude into the original
					// grid's coordinates, so the two grids may use different projections.
					MzCart.Xy2Geo(x, y, out lon, out lat);
					double x0, y0;
					original.MzCart.Geo2Xy(lon, lat, out x0, out y0);
					// Subtracting half a cell before rounding finds the cell that contains the
					// point; x0 25 with dX 10 gives round(2.0) = 2, the cell spanning 20 to 30.
					int ixn = (int)Math.Round(x0 / original.dX - 0.5);
					int iyn = (int)Math.Round(y0 / original.dY - 0.5);
					if ((0 <= ixn) && (ixn <= original.nX - 1) && (0 <= iyn) && (iyn <= original.nY - 1))
					{
						if (original.Values[iyn,ixn] != original.NoDataValue)
						{
							Values[iy,ix] = original.Values[iyn,ixn];
						}
					}
				}
			}
			GetParam();
			OkValues = true;
		}
		public void Bilinear(DFS2_2016r original)
		{
			Values = Math2D.Uniform(nY, nX, NoDataValue);
			// The source gets a one-cell border, giving nY + 2 by nX + 2, so points near the edge
			// still have four neighbours.
			float[,] z0 = Math2D.ExtendBoundary(original.Values, original.nY, original.nX, original.NoDataValue);
			int nY1 = original.nY + 2;
			int nX1 = original.nX + 2;
			for (int iy = 0; iy < nY; iy++)
			{
				double y = dY * (iy + 0.5);
				for (int ix = 0; ix < nX; ix++)
				{
					// for this output point
					double x = dX * (ix + 0.5);
					double lon, lat;
					MzCart.Xy2Geo(x, y, out lon, out lat);
					double x0, y0;
					original.MzCart.Geo2Xy(lon, lat, out x0, out y0);
					// The extra 1 accounts for the border and the minus 0.5 moves to cell centres;
					// x0 25 with dX 10 gives 3.0, the centre of original column 2.
					float ix0 = Convert.ToSingle(x0 / original.dX + 1.0d - 0.5);
					float iy0 = Convert.ToSingle(y0 / original.dY + 1.0d - 0.5);
					int ix0n = (int)ix0;
					int iy0n = (int)iy0;
					if ((0.0f <= ix0) && (ix0 <= (nX1 - 1)) && (0.0f <= iy0) && (iy0 <= (nY1 - 1)))
					{
						// On the last row or column the lower corner is moved back one place so
						// that index + 1 stays inside z0; the weight on the far corner is then 1.
						if (ix0n == (nX1 - 1)) ix0n = nX1 - 2;
						if (iy0n == (nY1 - 1)) iy0n = nY1 - 2;
						float zi = 0.0f, wt = 0.0f;
						// [ix0n ; iy0n]
						if (z0[iy0n,ix0n] != original.NoDataValue)
						{
							float w = (iy0n + 1.0f - iy0) * (ix0n + 1.0f - ix0);
							zi = zi + z0[iy0n,ix0n] * w;
							wt = wt + w;
						}
						// [ix0n + 1 ; iy0n]
						if (z0[iy0n,(ix0n + 1)] != original.NoDataValue)
						{
							float w = (iy0n + 1 - iy0) * (ix0 - ix0n);
							zi = zi + z0[iy0n,(ix0n + 1)] * w;
							wt = wt + w;
						}
						// [ix0n ; iy0n + 1]
						if (z0[(iy0n + 1),ix0n] != original.NoDataValue)
						{
							float w = (iy0 - iy0n) * (ix0n + 1 - ix0);
							zi = zi + z0[(iy0n + 1),ix0n] * w;
							wt = wt + w;
						}
						// [ix0n + 1 ; iy0n + 1]
						if (z0[(iy0n + 1),(ix0n + 1)] != original.NoDataValue)
						{
							float w = (iy0 - iy0n) * (ix0 - ix0n);
							zi = zi + z0[(iy0n + 1),(ix0n + 1)] * w;
							wt = wt + w;
						}
						// check total weight
						if (wt > 0.0f)
						{
							Values[iy, ix] = zi / wt;
						}
					}
				}
			}
			GetParam();
			OkValues = true;
		}
		/// <summary>
		/// m0 must cover at least nY by nX cells in the same layout as Values.
		/// </summary>
		public void AddValuesFrom(float[,] m0, float m0_NoDataValueF, float m0_ScaleFactor)
		{
			for (int iy = 0; iy < nY; iy++)
				for (int ix = 0; ix < nX; ix++)
				{
					// Each cell becomes Values + m0_ScaleFactor * m0, so 5 plus -1 times 2 gives
					// 3; a no-data value in either input makes the result no-data.
					if ((Values[iy,ix] != NoDataValue) && (m0[iy,ix] != m0_NoDataValueF))
						Values[iy,ix] = Values[iy,ix] + m0_ScaleFactor* m0[iy,ix];
					else
						Values[iy,ix] = NoDataValue;
				}
		}
		public void LowerReplace(float v0, float v1)
		{
			for (int iy = 0; iy < nY; iy++)
				for (int ix = 0; ix < nX; ix++)
					if ((Values[iy,ix] != NoDataValue) && (Values[iy,ix] <= v0)) Values[iy,ix] = v1;
		}
		public bool[,] GetSelection()
		{
			// Cells are true when they hold data other than zero; when OkValues is false every
			// cell stays false.
			bool[,] R = new bool[nY, nX];
			if (OkValues)
			{
				for (int iy = 0; iy < nY; iy++)
				for (int ix = 0; ix < nX; ix++)
					R[iy,ix] = (Values[iy,ix] != NoDataValue) && (Values[iy,ix] != 0.0f);
			}
			return R;
		}
		public int[] GetGridCodesArray()
		{
			int[] GrCd = new int[nY * nX];
			int GrIt = 0;
			for (int iy = 0; iy < nY; iy++)
			for (int ix = 0; ix < nX; ix++)
			{
				if (Values[iy,ix] != NoDataValue)
				{
					// Codes are cell values rounded with Math.Round, which rounds halves to even,
					// so 2.5 gives 2 and 3.5 gives 4.
					int jc = (int)Math.Round(Values[iy,ix]);
					bool ok = false;
					int ja = 0;
					// A linear search through the codes found so far; setting ja to GrIt ends the
					// loop once a match is found.
					while (ja < GrIt)
					{
						ok = (jc == GrCd[ja]);
						if (ok) ja = GrIt;
						ja = ja + 1;
					}
					if (!ok)
					{
						GrCd[GrIt] = jc;
						GrIt = GrIt + 1;
					}
				}
			}
			// Trims the buffer to the codes found and sorts them ascending, so values 2.0, 3.4,
			// 1.6 and 3 give codes 2 and 3.
			GrCd = Math1D.Copy(GrCd, 0, GrIt - 1);
			Array.Sort(GrCd);
			return GrCd;
		}
		public int[,] GetGridCodesIndexes(int[] GC, out int[] GCN)
		{
			// GCN receives a count of cells per code, in the same order as GC.
			int nc = GC.Length;
			GCN = new int[nc];
			int[,] R = new int[nY, nX];
			for (int iy = 0; iy < nY; iy++)
			for (int ix = 0; ix < nX; ix++)
			{
				// -1 marks cells that are no-data or whose rounded value is not in GC.
				R[iy,ix] = -1;
				if (Values[iy,ix] != NoDataValue)
				{
					int jc = (int)Math.Round(Values[iy,ix]);
					for (int j = 0; j < nc; j++)
					if (jc == GC[j])
					{
						R[iy,ix] = j;
						GCN[j]++;
						// Setting j to nc stops the search at the first matching entry of GC.
						j = nc;
					}
				}
			}
			return R;
		}
	}
}
