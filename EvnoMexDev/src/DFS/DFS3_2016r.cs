/*
 * Wraps one DHI dfs3 file, a regular 3D grid with dynamic items per time step and optional static
 * items, and keeps its header, one chosen layer, a full 3D block and a preview in public fields.
 * Callers set the header fields and the selectors kI, kT and kZ before reading or writing.
 * ReadMatrix or ReadMatrix_dynamic loads a whole item into Values3 and then calls GetValues to cut
 * layer kZ into Values. CopyToValue3 puts an edited layer back, and WriteMatrix flattens Values3
 * into the file. CreateEmptyFile builds the file from the header fields and can pre-fill it with
 * NoDataValue. Clone and Copy share every array and file handle rather than duplicating them.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using DHI.Generic.MikeZero.DFS;
using DHI.Generic.MikeZero.DFS.dfs123;
using DHI.Generic.MikeZero;
using DHI.Projections;
using EvnoMex;

namespace EvnoMex
{ 
    #region DFS3_2016r
    public class DFS3_2016r
    {
        public String FileName;
        public String FilePath;
        public Dfs3File Dfs3File;
        public Dfs3Builder Builder;

        /// <summary>
        /// Passed straight to Dfs3Builder.SetDataType when a file is created.
        /// </summary>
        public int dataType;

        /// <summary>
        /// Cell counts, origins and spacings per axis, passed as they are to CreateAxisEqD3 in
        /// metres; the arrays are sized from nX, nY and nZ.
        /// </summary>
        public int nX;
        public float X0;
        public float dX;
        public int nY;
        public float Y0;
        public float dY;
        public int nZ;
        public float Z0;
        public float dZ;

        /// <summary>
        /// T0 and dT go to the calendar axis in seconds, and T[0] is its start date. WriteMatrix
        /// stamps step kT at kT * dT, so with dT = 3600 step 4 gets 14400.
        /// </summary>
        public int nT;
        public double T0;
        public double dT;
        public DateTime[] T;

        public ProjectionType projectionType;
        public String ProjName;
        public Double Longitude;
        public Double Latitude;
        public Double Orientation;
        public Double Easting;
        public Double Northing;
        public Double Rotation;
        /// <summary>
        /// Set only by GetSouthing.
        /// </summary>
        public Double Southing;
        public Cartography MzCart;
        /// <summary>
        /// Replaces NaN on read and fills masked or empty cells on write, and it is the file's
        /// float delete value.
        /// </summary>
        public float NoDataValue;

        /// <summary>
        /// Dynamic items: nI, with names, quantities and list entries indexed 0..nI-1.
        /// </summary>
        public int nI;
        public String[] NameI;
        public eumQuantity[] QuantityI;
        public String[] ListI;

        /// <summary>
        /// Static items, indexed 0..nIs-1; through kI they follow the dynamic items.
        /// </summary>
        public int nIs;
        public String[] NameIs;
        public eumQuantity[] QuantityIs;
        public String[] ListIs;

        public bool OkHeader;
        /// <summary>
        /// Selectors: kZ picks the layer for Values, and kT the time step. kI runs over dynamic
        /// items 0..nI-1 first, then static items nI..nI+nIs-1.
        /// </summary>
        public int kZ;
        public int kI;
        public int kT;

        /// <summary>
        /// One layer of Values3, sized [nY, nX], filled by GetValues.
        /// </summary>
        public float[,] Values;
        public bool OkValues;
        public float Vmin;
        public float Vmax;
        /// <summary>
        /// Receives the return value of Math2D.GetMinMax in GetParam.
        /// </summary>
        public int nNoData;

        public Image Preview;

        /// <summary>
        /// Whole item as [nZ, nY, nX], with z outermost and x innermost, matching the flat order of
        /// the file's data.
        /// </summary>
        public float[, ,] Values3;
        public bool OkValues3;

        /// <summary>
        /// Starts with no file, no dimensions, an undefined projection and every Ok flag false, so
        /// GetValues yields no layer until a read sets OkValues3.
        /// </summary>
        public DFS3_2016r()
        {
            Dfs3File = null;
            Builder = null;
            dataType = 0;
            nI = 0; nIs = 0; nT = 0; T0 = 0; nX = 0; nY = 0; nZ = 0;
            projectionType = ProjectionType.Undefined;
            ProjName = "NON-UTM";
            OkHeader = false; OkValues = false; OkValues3 = false;
        }

        /// <summary>
        /// Shallow copy: the new object shares the file handle, builder, arrays and image, so a
        /// change to Values3 or a Close through either object affects both.
        /// </summary>
        public DFS3_2016r Clone()
        {
            DFS3_2016r LP = new DFS3_2016r();

            LP.FileName = this.FileName;
            LP.FilePath = this.FilePath;
            LP.Dfs3File = this.Dfs3File;
            LP.Builder = this.Builder;

            LP.dataType = this.dataType;

            LP.nX = this.nX;
            LP.X0 = this.X0;
            LP.dX = this.dX;
            LP.nY = this.nY;
            LP.Y0 = this.Y0;
            LP.dY = this.dY;
            LP.nZ = this.nZ;
            LP.Z0 = this.Z0;
            LP.dZ = this.dZ;

            LP.nT = this.nT;
            LP.T0 = this.T0;
            LP.dT = this.dT;
            LP.T = this.T;

            LP.projectionType = this.projectionType;
            LP.ProjName = this.ProjName;
            LP.Longitude = this.Longitude;
            LP.Latitude = this.Latitude;
            LP.Orientation = this.Orientation;
            LP.Easting = this.Easting;
            LP.Northing = this.Northing;
            LP.Rotation = this.Rotation;
            LP.Southing = this.Southing;
            LP.MzCart = this.MzCart;
            LP.NoDataValue = this.NoDataValue;

            LP.nI = this.nI;
            LP.NameI = this.NameI;          // a copyied, not cloned array of strings
            LP.QuantityI = this.QuantityI;  // a copyied, not cloned array
            LP.ListI = this.ListI;          // a copyied, not cloned array of strings

            LP.nIs = this.nIs;
            LP.NameIs = this.NameIs;        // a copyied, not cloned array of strings
            LP.QuantityIs = this.QuantityIs; // a copyied, not cloned array
            LP.ListIs = this.ListIs;        // a copyied, not cloned array of strings

            LP.OkHeader = this.OkHeader;
            LP.kZ = this.kZ;
            LP.kI = this.kI;
            LP.kT = this.kT;

            LP.Values = this.Values;
            LP.OkValues = this.OkValues;
            LP.Vmin = this.Vmin;
            LP.Vmax = this.Vmax;
            LP.nNoData = this.nNoData;

            LP.Preview = this.Preview;

            LP.Values3 = this.Values3;      // a copyied, not cloned array
            LP.OkValues3 = this.OkValues3;
            return LP;
        }

        /// <summary>
        /// Overwrites every field with the source's, sharing its references as Clone does.
        /// </summary>
        public void Copy(DFS3_2016r source)
        {
            this.FileName = source.FileName;
            this.FilePath = source.FilePath;
            this.Dfs3File = source.Dfs3File;
            this.Builder = source.Builder;

            this.dataType = source.dataType;

            this.nX = source.nX;
            this.X0 = source.X0;
            this.dX = source.dX;
            this.nY = source.nY;
            this.Y0 = source.Y0;
            this.dY = source.dY;
            this.nZ = source.nZ;
            this.Z0 = source.Z0;
            this.dZ = source.dZ;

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
            this.NameI = source.NameI;          // a copyied, not cloned array of strings
            this.QuantityI = source.QuantityI;  // a copyied, not cloned array
            this.ListI = source.ListI;          // a copyied, not cloned array of strings

            this.nIs = source.nIs;
            this.NameIs = source.NameIs;        // a copyied, not cloned array of strings
            this.QuantityIs = source.QuantityIs; // a copyied, not cloned array
            this.ListIs = source.ListIs;        // a copyied, not cloned array of strings

            this.OkHeader = source.OkHeader;
            this.kZ = source.kZ;
            this.kI = source.kI;
            this.kT = source.kT;

            this.Values = source.Values;
            this.OkValues = source.OkValues;
            this.Vmin = source.Vmin;
            this.Vmax = source.Vmax;
            this.nNoData = source.nNoData;

            this.Preview = source.Preview;

            this.Values3 = source.Values3; // It is a copyied, not cloned array
            this.OkValues3 = source.OkValues3;
        }

        /// <summary>
        /// Reads only a dynamic item. The library numbers items from 1, hence kI + 1.
        /// </summary>
        public void ReadMatrix_dynamic()
        {
            IDfsItemData3D<float> woDf2D = (IDfsItemData3D<float>)(object)Dfs3File.ReadItemTimeStep(this.kI + 1, this.kT);

            // To3DArray gives an array indexed [x, y, z]; the loop below transposes it into the
            // [z, y, x] layout of Values3.
            float[, ,] arr = woDf2D.To3DArray();

            this.Values3 = new float[nZ, this.nY, this.nX];

            for (int k = 0; k < this.nZ; k++)
            {
                for (int j = 0; j < this.nY; j++)
                {
                    for (int i = 0; i < this.nX; i++)
                    {
                        this.Values3[k, j, i] = arr[i, j, k];
                        if (float.IsNaN(this.Values3[k, j, i])) this.Values3[k, j, i] = this.NoDataValue;
                    }
                }
            }
            this.OkValues3 = true;
            // Refreshes Values for the current kZ, so a caller can read the layer right after this
            // call.
            this.GetValues();

        }

        /// <summary>
        /// Picks a dynamic or static item from kI. With nI = 2 and kI = 3, it reads static item 3 -
        /// 2 + 1 = 2, the second static item in the library's 1-based numbering.
        /// </summary>
        public void ReadMatrix()
        {
            Array arr;
            if (this.kI < this.nI)
            {// reading a dynamic a item from a certain time step
                arr = Dfs3File.ReadItemTimeStep(this.kI+1, this.kT).Data;
            }
            else
            {// reading one of the static items
                arr = Dfs3File.ReadStaticItem(this.kI - this.nI + 1).Data;
            }

            this.Values3 = new float[nZ, this.nY, this.nX];
            // it walks the flat array with x fastest, then y, then z; WriteMatrix uses the same
            // order to write it back.
            int it = 0;
            for (int k = 0; k < this.nZ; k++)
            {
                for (int j = 0; j < this.nY; j++)
                {
                    for (int i = 0; i < this.nX; i++)
                    {
                        this.Values3[k, j, i] = Convert.ToSingle(arr.GetValue(it));
                        if (Single.IsNaN(this.Values3[k, j, i])) this.Values3[k, j, i] = this.NoDataValue;
                        it++;
                    }
                }
            }
            this.OkValues3 = true;
            this.GetValues();
        }

        /// <summary>
        /// Any exception from closing is swallowed, and Dfs3File keeps its reference afterwards.
        /// </summary>
        public void Close()
        {
            if (Dfs3File != null)
                try {
                    this.Dfs3File.Close();
                }
                catch
                {
                }
        }

        /// <summary>
        /// Copies layer kZ from Values3, so kZ must lie in 0..nZ-1. If nothing has been read, it
        /// only clears OkValues and leaves Values as it was.
        /// </summary>
        public void GetValues()
        {
            if (this.OkValues3)
            {
                this.Values = new float[this.nY, this.nX];
                for (int j = 0; j < this.nY; j++)
                {
                    for (int i = 0; i < this.nX; i++)
                    {
                        Values[j, i] = Values3[this.kZ, j, i];
                    }
                }
                this.OkValues = true;
            }
            else this.OkValues = false;
        }

        /// <summary>
        /// Reverse of GetValues: writes Values into layer kZ of Values3, creating an empty Values3
        /// first if there is none. Values must be at least [nY, nX].
        /// </summary>
        public void CopyToValue3()
        {
            if (this.Values3 == null) Values3 = new float[nZ, nY, nX];
            for (int j = 0; j < this.nY; j++)
            {
                for (int i = 0; i < this.nX; i++)
                {
                    Values3[this.kZ, j, i] = Values[j, i];
                }
            }
        }

        /// <summary>
        /// Adds the grid's extent in y to Northing: Northing 1000, dY 50 and nY 20 give 2000.
        /// </summary>
        public void GetSouthing()
        {
            Southing = Northing + this.dY * nY;
        }

        public void GetParam()
        {
            nNoData = Math2D.GetMinMax(Values, NoDataValue, out Vmin, out Vmax);
        }

        /// <summary>
        /// Returns false when the user declines the overwrite prompt, when the old file cannot be
        /// deleted, or when any step inside the final try throws. okForceOverWrite skips the
        /// prompt.
        /// </summary>
        public bool CreateEmptyFile(String fileTitle, String appTitle, int appVersionNo, bool okForceOverWrite, bool okFillNoDataValues)
        {
            // Back compatibility issue: fillNoDataValues is new, not present in the 2012r version and then no optional

            if (File.Exists(System.IO.Path.Combine(this.FilePath, this.FileName)))
            {
                if (!okForceOverWrite)
                {
                    if (MessageBox.Show("Do you want to overwrite the file " + this.FileName + Environment.NewLine + "at " + this.FilePath, "Overwrite file notification", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                    {

                        return false;
                    }
                }

                try
                {
                    System.IO.File.Delete(System.IO.Path.Combine(this.FilePath, this.FileName));
                }
                catch
                {
                    return false;
                }
            }

            DfsFactory factory = new DfsFactory();

            Builder = Dfs3Builder.Create(fileTitle, appTitle, appVersionNo);
            Builder.SetDataType(this.dataType);

            // Projection and origin come from ProjName, Longitude, Latitude and Orientation.
            // Easting, Northing, Rotation and Southing are not used here.
            Builder.SetGeographicalProjection(factory.CreateProjectionGeoOrigin(ProjName, Longitude, Latitude, Orientation));

            Builder.SetTemporalAxis(factory.CreateTemporalEqCalendarAxis(eumUnit.eumUsec, T[0], T0, dT));

            Builder.SetSpatialAxis(factory.CreateAxisEqD3(eumUnit.eumUmeter, nX, X0, dX, nY, Y0, dY, nZ, Z0, dZ));

            Builder.DeleteValueFloat = NoDataValue;

            for (int i = 0; i < nI; i++)
            {
                // An empty or missing name is replaced in NameI itself, so the caller's array is
                // changed: item 0 becomes "Item 0".
                if (NameI[i]==null || NameI[i].Length==0) NameI[i] = "Item "+i.ToString();
                Builder.AddDynamicItem(NameI[i], QuantityI[i], DfsSimpleType.Float, DataValueType.Instantaneous);
            }

            try
            {
                Builder.CreateFile(System.IO.Path.Combine(this.FilePath, this.FileName));

                // Static items are added only in this branch. Otherwise the builder stays open
                // after CreateFile, and Dfs3File is not set here.
                if (okFillNoDataValues) 
                {
                    // One block of nX*nY*nZ delete values, reused for every static item and every
                    // write below.
                    Array data = new float[nX * nY * nZ];
                    for (int i = 0; i < data.Length; i++)
                        data.SetValue(NoDataValue, i);

                    for (int i = 0; i < nIs; i++)
                        Builder.AddStaticItem(NameIs[i], QuantityIs[i], data);


                    Dfs3File = Builder.GetFile();

                    try
                    {
                        // Issues nI * nT writes of the blank block, stamped 0, dT, 2*dT and so on,
                        // so that every step of every dynamic item exists.
                        for (int i = 0; i < nI; i++)
                            for (int j = 0; j < nT; j++)
                                Dfs3File.WriteItemTimeStepNext(j * dT, data);
                    }
                    finally
                    {
                        Dfs3File.Close();
                    }

                    // The file is closed and reopened for editing, so later WriteMatrix calls go
                    // through this handle.
                    Dfs3File = DfsFileFactory.Dfs3FileOpenEdit(System.IO.Path.Combine(this.FilePath, this.FileName));
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Flattens Values3 in the same x-fastest order as ReadMatrix and writes it to dynamic item
        /// kI at step kT, or adds it through the builder as static item kI - nI. It does nothing if
        /// Values3 is null.
        /// </summary>
        public void WriteMatrix(bool okCodeVerified, int nMaxFree)
        {// It is assumed that kI,kT are already set!
            // okCodeVerfied == true => verifications were already made in funcion call
            // nMaxFree = max free boundaries tolerated, if not okCodeVerified

            if (this.Values3 != null)
            {
                Array data = new float[nX * nY * nZ];

                int it = 0;
                for (int k = 0; k < this.nZ; k++)
                {
                    for (int j = 0; j < this.nY; j++)
                    {
                        for (int i = 0; i < this.nX; i++)
                        {
                            float val = this.Values3[k, j, i];
                            // A cell keeps its value when okCodeVerified is true, or when both i
                            // and j are below nMaxFree and the value differs from NoDataValue. Any
                            // other cell is written as NoDataValue: with okCodeVerified false and
                            // nMaxFree 3, a cell at i = 5 is blanked.
                            if (okCodeVerified || (i < nMaxFree && j < nMaxFree) && val != this.NoDataValue)
                                data.SetValue(val, it);
                            else data.SetValue(NoDataValue, it);
                            it++;
                        }
                    }
                }
                // Writes to the next slot in the file's sequence, so kT only sets the time stamp;
                // calls must come in file order.
                if (kI < nI) Dfs3File.WriteItemTimeStepNext(kT * dT, data);
                else Builder.AddStaticItem(NameIs[kI - nI], QuantityIs[kI - nI], data);
            }
        }


    }
    #endregion
}
