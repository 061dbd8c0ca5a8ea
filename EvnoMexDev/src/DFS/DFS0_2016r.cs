/*
 * Wraps a DFS0 time-series file: the header, the item metadata and a float matrix of all values
 * are held in public fields, and the same fields describe a new file when writing. To read,
 * construct with a path or call ReadHeader with okClose false so the handle stays open. Then call
 * ReadMatrix, which reads values in sequence and calls GetParam for per-item statistics, or
 * ReadValue for single cells. To write, fill the header fields, call CreateEmptyFile to build and
 * open the file, then WriteMatrix or repeated WriteValue calls. Clone and Copy assign array and
 * handle references, so copies share them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DHI.Generic.MikeZero;
using DHI.Generic.MikeZero.DFS;
namespace EvnoMex
{
    public partial class DFS0_2016r
    {
        #region Declarations
        public string FileName;
        public string FilePath;
        /// <summary>
        /// Open handle set by ReadHeader or CreateEmptyFile; ReadValue, ReadMatrix, WriteValue and
        /// WriteMatrix all assume it is open.
        /// </summary>
        public IDfsFile Dfs0File;
        public DfsBuilder Builder;
        /// <summary>
        /// File data type code read from the header and passed back to the builder when a file is
        /// created.
        /// </summary>
        public int dataType;
        public int nT;
        public double T0;
        public double dT;
        /// <summary>
        /// Absolute date and time of each of the nT steps, built by ReadHeader; the calendar axes
        /// in CreateEmptyFile take their start from T[0].
        /// </summary>
        public DateTime[] T;
        public TimeAxisType TType;
        public eumUnit TUnit;
        /// <summary>
        /// Delete value marking missing data; ReadHeader and CreateEmptyFile replace the default
        /// with the file's own value, and NaN reads are mapped to it.
        /// </summary>
        public float NoDataValue;
        public int nI;
        public string[] NameI;
        public eumQuantity[] QuantityI;
        public DataValueType[] DataValueTypeI;
        public string[] ListI;
        public bool OkHeader;
        /// <summary>
        /// Zero-based item index used by ReadValue and GetTS; the DFS calls receive kI + 1.
        /// </summary>
        public int kI;
        /// <summary>
        /// Zero-based time step index used by ReadValue and WriteValue.
        /// </summary>
        public int kT;
        public float Value;
        public bool OkValue;
        /// <summary>
        /// Indexed [item, time step], sized nI by nT by ReadMatrix.
        /// </summary>
        public float[,] Values;
        /// <summary>
        /// True when the file stores doubles; ReadMatrix sets it from the first value read, and
        /// CreateEmptyFile and WriteMatrix use it to choose the stored type.
        /// </summary>
        public bool OkDouble;
        public bool OkValues;
        /// <summary>
        /// Vmin, Vmax and nNoData hold one entry per item and are filled only by GetParam.
        /// </summary>
        public float[] Vmin;
        public float[] Vmax;
        public int[] nNoData;
        #endregion
        #region Constructors
        /// <summary>
        /// Leaves dT, T and all per-item arrays unset, so callers must fill them before writing or
        /// printing.
        /// </summary>
        public DFS0_2016r()
        {
            FileName = "";
            FilePath = "";
            Dfs0File = null;
            Builder = null;
            dataType = 0;
            nT = 0;
            T0 = 0.0;
            NoDataValue = -1e-35f;
            nI = 0;
            OkHeader = false;
            kI = 0;
            kT = 0;
            OkValue = false;
            OkValues = false;
        }
        /// <summary>
        /// Reads the header right away; pass okClose false to keep the handle open for a later
        /// ReadMatrix or ReadValue.
        /// </summary>
        public DFS0_2016r(string FilePath0, string FileName0, bool okClose)
        {
            FileName = FileName0;
            FilePath = FilePath0;
            Dfs0File = null;
            Builder = null;
            dataType = 0;
            nT = 0;
            T0 = 0.0;
            NoDataValue = -1e-35f;
            nI = 0;
            OkHeader = false;
            kI = 0;
            kT = 0;
            OkValue = false;
            OkValues = false;
            ReadHeader(okClose);
        }
        #endregion
        #region Clone, Copy, ToStr
        /// <summary>
        /// Shallow copy: the clone shares the file handle, the builder and every array with this
        /// instance, so changing an element in one shows in the other.
        /// </summary>
        public DFS0_2016r Clone()
        {
            DFS0_2016r cloned = new DFS0_2016r();

            cloned.FileName = FileName;
            cloned.FilePath = FilePath;
            cloned.Dfs0File = Dfs0File;
            cloned.Builder = Builder;
            cloned.dataType = dataType;
            cloned.nT = nT;
            cloned.T0 = T0;
            cloned.dT = dT;
            cloned.T = T;
            cloned.TType = TType;
            cloned.TUnit = TUnit;
            cloned.NoDataValue = NoDataValue;
            cloned.nI = nI;
            cloned.NameI = NameI;
            cloned.QuantityI = QuantityI;
            cloned.DataValueTypeI = DataValueTypeI;
            cloned.ListI = ListI;
            cloned.OkHeader = OkHeader;
            cloned.kI = kI;
            cloned.kT = kT;
            cloned.Value = Value;
            cloned.OkValue = OkValue;
            cloned.Values = Values;
            cloned.OkDouble = OkDouble;
            cloned.OkValues = OkValues;
            cloned.Vmin = Vmin;
            cloned.Vmax = Vmax;
            cloned.nNoData = nNoData;

            return cloned;
        }
        public void Copy(DFS0_2016r source)
        {
            FileName = source.FileName;
            FilePath = source.FilePath;
            Dfs0File = source.Dfs0File;
            Builder = source.Builder;
            dataType = source.dataType;
            nT = source.nT;
            T0 = source.T0;
            dT = source.dT;
            T = source.T;
            TType = source.TType;
            TUnit = source.TUnit;
            NoDataValue = source.NoDataValue;
            nI = source.nI;
            NameI = source.NameI;
            QuantityI = source.QuantityI;
            DataValueTypeI = source.DataValueTypeI;
            ListI = source.ListI;
            OkHeader = source.OkHeader;
            kI = source.kI;
            kT = source.kT;
            Value = source.Value;
            OkValue = source.OkValue;
            Values = source.Values;
            OkDouble = source.OkDouble;
            OkValues = source.OkValues;
            Vmin = source.Vmin;
            Vmax = source.Vmax;
            nNoData = source.nNoData;
        }
        /// <summary>
        /// Takes header data from a DFS2 object but forces a calendar equidistant axis in seconds,
        /// and gives a new DataValueType array that holds the enum's default in every entry. The
        /// handle, builder, Values and statistics keep their previous contents, and OkValues is
        /// cleared.
        /// </summary>
        public void Copy(DFS2_2016r source)
        {
            FileName = source.FileName;
            FilePath = source.FilePath;
            dataType = 0;
            nT = source.nT;
            T0 = source.T0;
            dT = source.dT;
            T = source.T;
            TType = TimeAxisType.CalendarEquidistant;
            TUnit = eumUnit.eumUsec;
            NoDataValue = source.NoDataValue;
            nI = source.nI;
            NameI = source.NameI;
            QuantityI = source.QuantityI;
            DataValueTypeI = new DataValueType[nI];
            ListI = source.ListI;
            OkHeader = source.OkHeader;
            kI = source.kI;
            kT = source.kT;
            OkValue = false;
            OkValues = false;
        }
        /// <summary>
        /// Builds a multi-line dump for inspection; the T and per-item loops need those arrays to
        /// hold at least nT and nI entries.
        /// </summary>
        public string ToStr()
        {
            string str = "";
            int i, j;
            str = str + "fileName = " + FileName + Environment.NewLine;
            str = str + "filePath = " + FilePath + Environment.NewLine;
            if (Dfs0File == null) str = str + "dfs0File = null" + Environment.NewLine;
            else str = str + "dfs0File = NOT null" + Environment.NewLine;
            if (Builder == null) str = str + "builder = null" + Environment.NewLine;
            else str = str + "builder = NOT null" + Environment.NewLine;
            str = str + "Data Type = " + dataType.ToString() + Environment.NewLine;
            str = str + "nT = " + nT.ToString("0") + Environment.NewLine;
            str = str + "T0 = " + T0.ToString() + Environment.NewLine;
            str = str + "dT = " + dT.ToString() + Environment.NewLine;
            for (i = 0; i < nT; i++)
            { str = str + "T[" + i.ToString("0") + "] = " + T[i].ToString(CultureInfo.CurrentCulture) + Environment.NewLine; }
            str = str + "TType = " + TType.ToString() + Environment.NewLine;
            str = str + "TUnit = " + TUnit.ToString() + Environment.NewLine;
            str = str + "NoDataValue = " + NoDataValue.ToString() + Environment.NewLine;
            str = str + "nI = " + nI.ToString("0") + Environment.NewLine;
            for (j = 0; j < nI; j++)
            {
                str = str + "NameI[" + j.ToString("0") + "] = " + NameI[j] + Environment.NewLine;
                str = str + "QuantityI[" + j.ToString("0") + "] = " + QuantityI[j].ItemDescription + "," + QuantityI[j].UnitDescription + Environment.NewLine;
                str = str + "TypeI[" + j.ToString("0") + "] = " + DataValueTypeI[j] + Environment.NewLine;
            }
            str = str + "OkHeader = " + OkHeader.ToString() + Environment.NewLine;
            // Values is printed only when its size matches nI × nT, which holds after ReadMatrix.
            if (Values != null && Values.Length == nI * nT)
            {
                for (j = 0; j < nI; j++)
                {
                    for (i = 0; i < nT; i++)
                    { str = str + "ValuesF[" + j.ToString("0") + "," + i.ToString("0") + "] = " + Values[j, i].ToString() + Environment.NewLine; }
                }
            }
            else { str = str + "ValuesF = null" + Environment.NewLine; }
            // Also prints Vmin, Vmax and nNoData, which exist only after GetParam has run, as it
            // does at the end of a successful ReadMatrix.
            if (Values != null && Values.Length == nI * nT)
            {
                for (j = 0; j < nI; j++)
                {
                    for (i = 0; i < nT; i++)
                    { str = str + "Values[" + j.ToString("0") + "," + i.ToString("0") + "] = " + Values[j, i].ToString() + Environment.NewLine; }
                    str = str + "Vmin[" + j.ToString("0") + "] = " + Vmin[j].ToString() + Environment.NewLine;
                    str = str + "Vmax[" + j.ToString("0") + "] = " + Vmax[j].ToString() + Environment.NewLine;
                    str = str + "nNoData[" + j.ToString("0") + "] = " + nNoData[j].ToString("0") + Environment.NewLine;
                }
            }
            else { str = str + "ValuesD = null" + Environment.NewLine; }
            str = str + "OkDouble = " + OkDouble.ToString() + Environment.NewLine;
            str = str + "OkValues = " + OkValues.ToString() + Environment.NewLine;
            return str;
        }
        #endregion
        #region Read
        /// <summary>
        /// Opens the file and copies the time axis and item metadata into the fields; on any
        /// exception the handle is closed and OkHeader stays false.
        /// </summary>
        public void ReadHeader(bool okClose)
        {
            IDfsFileInfo dfsFileInfo;
            DfsTemporalAxis timeAxis;
            int i;
            OkHeader = false;
            try
            {
                Dfs0File = DfsFileFactory.DfsGenericOpen(Path.Combine(FilePath, FileName));
                dfsFileInfo = Dfs0File.FileInfo;
                timeAxis = dfsFileInfo.TimeAxis;
                dataType = dfsFileInfo.DataType;
                TType = timeAxis.TimeAxisType;
                TUnit = timeAxis.TimeUnit;
                T0 = timeAxis.StartTimeOffset;
                dT = timeAxis.TimeStep;
                nT = timeAxis.NumberOfTimeSteps;
                NoDataValue = dfsFileInfo.DeleteValueFloat;
                nI = Dfs0File.ItemInfo.Count;
                NameI = new string[nI];
                QuantityI = new eumQuantity[nI];
                DataValueTypeI = new DataValueType[nI];
                for (i = 0; i < nI; i++)
                {
                    NameI[i] = Dfs0File.ItemInfo[i].Name;
                    QuantityI[i] = Dfs0File.ItemInfo[i].Quantity;
                    DataValueTypeI[i] = Dfs0File.ItemInfo[i].ValueType;
                }
                T = new DateTime[nT];
                for (i = 0; i < nT; i++)
                {
                    // Equidistant axes get computed times, with T0 and dT treated as seconds: for
                    // T0 = 0 and dT = 3600, step 2 is StartDateTime plus 7200 s. Other axes read
                    // item 1 at each step to get that step's stored time.
                    if (TType == TimeAxisType.CalendarEquidistant || TType == TimeAxisType.TimeEquidistant)
                        T[i] = timeAxis.StartDateTime.AddSeconds(T0 + i * dT);
                    else T[i] = timeAxis.StartDateTime.AddSeconds(Dfs0File.ReadItemTimeStep(1, i).Time);
                }
                OkHeader = true;
                // When okClose is false the handle stays open, which ReadMatrix, ReadValue and
                // GetTS need.
                if (okClose) Close();
            }
            catch
            {
                Close();
                OkHeader = false;
            }
        }
        /// <summary>
        /// Random access to one cell at item kI and step kT on the open file; a NaN becomes
        /// NoDataValue so later comparisons see it as missing.
        /// </summary>
        public void ReadValue()
        {
            IDfsItemData itemData = Dfs0File.ReadItemTimeStep(kI + 1, kT);
            Value = Convert.ToSingle(itemData.Data.GetValue(0));
            if (float.IsNaN(Value)) Value = NoDataValue;
            OkValue = true;
        }
        /// <summary>
        /// Reads every value in file order, item after item within each time step, which is why the
        /// time loop is outer; ReadItemTimeStepNext keeps no other index. Returns a message naming
        /// the element type found.
        /// </summary>
        public string ReadMatrix()
        {
            string str = "";
            int i, j;
            bool ok;
            IDfsItemData itemData;
            // This local shadows the integer field of the same name.
            Type dataType;
            Values = new float[nI, nT];
            ok = true;
            for (i = 0; i < nT; i++)
            {
                for (j = 0; j < nI; j++)
                {
                    if (ok)
                    {
                        itemData = Dfs0File.ReadItemTimeStepNext();
                        if (i == 0 && j == 0)
                        {
                            // Only the first value is checked: double sets OkDouble, float clears
                            // it, and any other type stops further reads, leaving later cells at
                            // zero and OkValues false.
                            dataType = itemData.Data.GetType().GetElementType();
                            if (dataType == typeof(double)) 
                            {
                                OkDouble = true;
                                str = "Dfs0 data of type = double." + Environment.NewLine;
                            }
                            else if (dataType == typeof(float))
                            { OkDouble = false; str = "Dfs0 data of type = float." + Environment.NewLine; }
                            else
                            { str = "Dfs0 data of type = " + dataType + " is not recognized"; ok = false; }
                        }
                        // Double data are narrowed to float here, so precision beyond float is
                        // lost.
                        Values[j, i] = Convert.ToSingle(itemData.Data.GetValue(0));
                        if (float.IsNaN(Values[j, i])) Values[j, i] = NoDataValue;
                    }
                }
            }
            // Statistics are computed only after a complete read.
            if (ok) GetParam();
            OkValues = ok;
            return str;
        }
        /// <summary>
        /// Returns item kI's series as a new array. Scaling uses the factor for one unit of the
        /// item's unit in its base unit: a factor of 0.001 turns 250 into 0.25. No-data cells stay
        /// unscaled.
        /// </summary>
        public float[] GetTS(bool okConvertToBase)
        {
            // Prefilled with NoDataValue, so an out-of-range kI yields an all-missing series after
            // the error message.
            float[] Ts = Math1D.Uniform(nT, NoDataValue);
            float f;
            int i;
            if(kI < nI)  { 
                if (okConvertToBase) f = Convert.ToSingle(eumUtil.ConvertToBase(QuantityI[kI].Unit, 1.0));
                else f = 1.0f;
                // Reads the matrix on demand, which needs the handle still open.
                if(!OkValues) ReadMatrix();
                for (i = 0; i < nT; i++)
                {
                    Ts[i] = Values[kI, i];
                    if (Ts[i] != NoDataValue) Ts[i] *= f;
                }
            } else
            {
                MessageBox.Show("Error while trying to access item # " + (kI + 1).ToString() + " in file '" + FileName + "' with a total of " + nI.ToString() + " items.", "Error notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return Ts;
        }
        #endregion
        #region Close
        /// <summary>
        /// Exceptions from closing are swallowed; the reference is kept, so a second call just
        /// tries again.
        /// </summary>
        public void Close()
        {
            if (Dfs0File != null)
            {
                try
                {
                    Dfs0File.Close();
                }
                catch { }
            }
        }
        #endregion
        #region Get
        /// <summary>
        /// For each item, counts cells equal to NoDataValue and tracks min and max of the rest,
        /// with the first valid value seeding both. For [missing, 3, 1, 5] the result is nNoData =
        /// 1, Vmin = 1 and Vmax = 5; an item with no valid value keeps 0 for both.
        /// </summary>
        public void GetParam()
        {
            int i, j, cnt;
            Vmin = new float[nI];
            Vmax = new float[nI];
            nNoData = new int[nI];
            for (i = 0; i < nI; i++)
            {
                cnt = 0;
                for (j = 0; j < nT; j++)
                {
                    if (Values[i, j] == NoDataValue) { nNoData[i]++; }
                    else
                    {
                        cnt++;
                        if (cnt == 1)
                        { Vmin[i] = Values[i, j]; Vmax[i] = Values[i, j]; }
                        else
                        {
                            if (Vmin[i] > Values[i, j]) Vmin[i] = Values[i, j];
                            if (Vmax[i] < Values[i, j]) Vmax[i] = Values[i, j];
                        }
                    }
                }
            }
        }
        #endregion
        #region CreateEmptyFile
        /// <summary>
        /// Builds a new file from the header fields and leaves it open in Dfs0File for writing;
        /// returns false if the user declines to overwrite, the old file cannot be deleted, TType
        /// is unhandled or creation fails.
        /// </summary>
        public bool CreateEmptyFile(string fileTitle, string appTitle, int appVersionNo, bool okForceOverWrite)
        {
            DfsFactory factory;
            DfsDynamicItemBuilder ItemBuilder;
            IDfsFileInfo dfsFileInfo;
            int i;
            if(File.Exists(Path.Combine(FilePath, FileName)))
            {
                if(!okForceOverWrite)
                {
                    // Without okForceOverWrite the user is asked, and No keeps the existing file
                    // untouched.
                    if(MessageBox.Show("Do you want to overwrite the file " + FileName + Environment.NewLine + "at " + FilePath, "Overwrite file notification", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                    {
                        return false;
                    }
                }
                try
                {
                    File.Delete(Path.Combine(FilePath, FileName));
                }
                catch { return false; }
            }
            factory = new DHI.Generic.MikeZero.DFS.DfsFactory();
            Builder = DfsBuilder.Create(fileTitle, appTitle, appVersionNo);
            Builder.SetDataType(dataType);
            Builder.SetGeographicalProjection(factory.CreateProjectionUndefined());
            // Each calendar axis starts at T[0], so T needs at least one entry; time-relative axes
            // use only T0 and dT.
            if (TType == TimeAxisType.CalendarEquidistant) Builder.SetTemporalAxis(factory.CreateTemporalEqCalendarAxis(TUnit, T[0], T0, dT));
            else if (TType == TimeAxisType.CalendarNonEquidistant) Builder.SetTemporalAxis(factory.CreateTemporalNonEqCalendarAxis(TUnit, T[0]));
            else if (TType == TimeAxisType.TimeEquidistant) Builder.SetTemporalAxis(factory.CreateTemporalEqTimeAxis(TUnit, T0, dT));
            else if (TType == TimeAxisType.TimeNonEquidistant) Builder.SetTemporalAxis(factory.CreateTemporalNonEqTimeAxis(TUnit));
            else return false;
            Builder.SetItemStatisticsType(StatType.RegularStat);
            //Create dynamic items
            for (i = 0; i < nI; i++)
            {
                ItemBuilder = Builder.CreateDynamicItemBuilder();
                // The stored value type follows OkDouble, so a double source read by ReadMatrix is
                // written back as double.
                ItemBuilder.Set(NameI[i], QuantityI[i], OkDouble ? DfsSimpleType.Double : DfsSimpleType.Float);
                ItemBuilder.SetValueType(DataValueTypeI[i]);
                ItemBuilder.SetAxis(factory.CreateAxisEqD0());
                ItemBuilder.SetReferenceCoordinates(1, 2, 3);
                Builder.AddDynamicItem(ItemBuilder.GetDynamicItemInfo());
            }
            try
            {
                Builder.CreateFile(Path.Combine(FilePath, FileName));
                // GetFile returns the open file ready for sequential writes.
                Dfs0File = Builder.GetFile();
                dfsFileInfo = Dfs0File.FileInfo;
                // The new file's delete value replaces NoDataValue, so values marked with an
                // earlier delete value are written as they stand.
                NoDataValue = dfsFileInfo.DeleteValueFloat;
                return true;
            }
            catch 
            { return false; }
        }
        #endregion
        #region Write
        /// <summary>
        /// Writes one float into the next slot of the sequence, so calls must run item after item
        /// within each step, as WriteMatrix does; kT × dT is passed as the step time.
        /// </summary>
        public void WriteValue()
        {
            float[] val = new float[1];
            val.SetValue(Value, 0);
            Dfs0File.WriteItemTimeStepNext(kT * dT, val);
        }
        /// <summary>
        /// Writes the whole matrix in the order ReadMatrix reads it, as doubles or floats following
        /// OkDouble.
        /// </summary>
        public void WriteMatrix(bool okCodeVerified, int nIMaxFree, int nTMaxFree)
        {
            bool okTimeAxis;
            int i, j;

            // Equidistant axes pass 0.0 as the time; the other axes pass seconds since T[0] for
            // each step.
            okTimeAxis = TType == TimeAxisType.CalendarEquidistant || TType == TimeAxisType.TimeEquidistant;
            if (OkDouble)
            {
                double[] val = new double[1];
                for (i = 0; i < nT; i++)
                {
                    for (j = 0; j < nI; j++)
                    {
                        // Unless okCodeVerified, only the first nIMaxFree items and nTMaxFree
                        // steps keep their values. With 2 and 10, item index 2 or step index 10
                        // and beyond are written as NoDataValue.
                        if(okCodeVerified || (j < nIMaxFree && i < nTMaxFree))
                            val[0] = Values[j, i];
                        else val[0] = NoDataValue;
                        if (okTimeAxis) Dfs0File.WriteItemTimeStepNext(0.0, val);
                        else Dfs0File.WriteItemTimeStepNext((T[i].Subtract(T[0])).TotalSeconds, val);
                    }
                }
            }
            else
            {
                float[] val = new float[1];
                for (i = 0; i < nT; i++)
                {
                    for (j = 0; j < nI; j++)
                    {
                        if (okCodeVerified || (j < nIMaxFree && i < nTMaxFree)) val[0] = Values[j, i];
                        else val[0] = NoDataValue;
                        if (okTimeAxis) Dfs0File.WriteItemTimeStepNext(0.0, val);
                        else Dfs0File.WriteItemTimeStepNext((T[i].Subtract(T[0])).TotalSeconds, val);
                    }
                }
            }
        }
        /// <summary>
        /// Reads file sF in sP, averages it per day and writes the result to sFda in the same
        /// folder; returns false if the header or matrix read fails or the new file cannot be
        /// created.
        /// </summary>
        public static bool CreateDailyAve(string sP, string sF, string sFda, bool okCodeVerified, int nIMaxFree, int nTMaxFree)
        {
            DFS0_2016r dfs0r;
            DFS0_2016r dfs0da;

            // okClose is false so ReadMatrix can use the open handle; the handle is closed right
            // after reading.
            dfs0r = new DFS0_2016r(sP, sF, false);
            if (!dfs0r.OkHeader) return false;
            dfs0r.ReadMatrix();
            dfs0r.Close();
            if (!dfs0r.OkValues) return false;
            dfs0da = new DFS0_2016r();
            dfs0da.FileName = sFda;
            dfs0da.FilePath = sP;
            dfs0da.T0 = dfs0r.T0;
            // One day in seconds, matching how the axis code treats dT.
            dfs0da.dT = 86400;
            dfs0da.T = dfs0r.T;
            dfs0da.TType = dfs0r.TType;
            dfs0da.TUnit = dfs0r.TUnit;
            dfs0da.NoDataValue = dfs0r.NoDataValue;
            dfs0da.nI = dfs0r.nI;
            dfs0da.NameI = dfs0r.NameI;
            dfs0da.QuantityI = dfs0r.QuantityI;
            dfs0da.DataValueTypeI = dfs0r.DataValueTypeI;
            dfs0da.ListI = dfs0r.ListI;
            dfs0da.OkHeader = true;
            dfs0da.OkDouble = dfs0r.OkDouble;
            // The day count becomes nT, and the out arguments replace Values and T, including the
            // T assigned from the source just above.
            dfs0da.nT = Math1D.DailyAverage(dfs0r.Values, dfs0r.T, dfs0r.NoDataValue, out dfs0da.Values, out dfs0da.T);
            dfs0da.OkValues = true;
            // Overwrite is forced, so an existing output file is replaced without asking; dataType
            // remains 0 from the default constructor.
            if(dfs0da.CreateEmptyFile("Daily Average", "DFS0_2012r", 1, true))
            {
                dfs0da.WriteMatrix(okCodeVerified, nIMaxFree, nTMaxFree);
                // Closes the written file directly so its contents are finished before returning
                // true.
                dfs0da.Dfs0File.Close();
            }
            else return false;
            return true;
        }
        #endregion
    }
}
