// Stand-in for DHI's MIKE Zero library (DHI.Generic.MikeZero.DFS): not DHI's code.
// Writes and reads its own simple binary layout: header, static items, then the item time steps in written order.
using System;
using System.Collections.Generic;
using System.IO;

namespace DHI.Generic.MikeZero.DFS
{
    public enum TimeAxisType { Undefined, TimeEquidistant, TimeNonEquidistant, CalendarEquidistant, CalendarNonEquidistant }
    public enum DataValueType { Instantaneous, Accumulated, StepAccumulated, MeanStepBackward, MeanStepForward }
    public enum DfsSimpleType { Float, Double }
    public enum StatType { NoStat, RegularStat }
    public enum ProjectionType { Undefined, Projection }

    public class DfsProjection
    {
        public ProjectionType Type;
        public string WKTString = "";
        public double Longitude, Latitude, Orientation;
    }

    public class DfsTemporalAxis
    {
        public TimeAxisType TimeAxisType;
        public eumUnit TimeUnit;
        public DateTime StartDateTime;
        public double StartTimeOffset, TimeStep;
        public int NumberOfTimeSteps;
    }

    public class DfsSpatialAxis
    {
        public int Dimension;
        public eumUnit Unit;
        public int XCount = 1, YCount = 1, ZCount = 1;
        public double X0, Dx, Y0, Dy, Z0, Dz;

        public int ElementCount
        {
            get { return XCount * YCount * ZCount; }
        }
    }

    public class DfsCustomBlock
    {
        public string Name;
        public float[] Values;
    }

    public class DfsDynamicItemInfo
    {
        public string Name;
        public eumQuantity Quantity;
        public DfsSimpleType SimpleType;
        public DataValueType ValueType;
        public DfsSpatialAxis SpatialAxis = new DfsSpatialAxis();
    }

    public class DfsStaticItem
    {
        public string Name;
        public eumQuantity Quantity;
        public Array Data;
    }

    public interface IDfsFileInfo
    {
        string FileTitle { get; }
        string ApplicationTitle { get; }
        int DataType { get; }
        DfsProjection Projection { get; }
        DfsTemporalAxis TimeAxis { get; }
        float DeleteValueFloat { get; }
        IList<DfsCustomBlock> CustomBlocks { get; }
    }

    public interface IDfsItemData
    {
        int ItemNumber { get; }
        double Time { get; }
        Array Data { get; }
    }

    public interface IDfsItemData2D<T> : IDfsItemData
    {
        T[,] To2DArray();
    }

    public interface IDfsItemData3D<T> : IDfsItemData
    {
        T[,,] To3DArray();
    }

    public interface IDfsFile
    {
        IDfsFileInfo FileInfo { get; }
        IList<DfsDynamicItemInfo> ItemInfo { get; }
        IDfsItemData ReadItemTimeStep(int itemNumber, int timestepIndex);
        IDfsItemData ReadItemTimeStepNext();
        void WriteItemTimeStepNext(double time, Array data);
        void Close();
    }

    internal class DfsFileInfo : IDfsFileInfo
    {
        public string FileTitle { get; set; }
        public string ApplicationTitle { get; set; }
        public int ApplicationVersion;
        public int DataType { get; set; }
        public DfsProjection Projection { get; set; }
        public DfsTemporalAxis TimeAxis { get; set; }
        public float DeleteValueFloat { get; set; }
        public IList<DfsCustomBlock> CustomBlocks { get; set; }
    }

    internal class DfsItemData : IDfsItemData2D<float>, IDfsItemData3D<float>
    {
        public int ItemNumber { get; set; }
        public double Time { get; set; }
        public Array Data { get; set; }
        public DfsSpatialAxis Axis;

        public float[,] To2DArray()
        {
            float[,] R = new float[Axis.XCount, Axis.YCount];
            for (int n = 0; n < Data.Length; n++) R[n % Axis.XCount, n / Axis.XCount] = (float)Data.GetValue(n);
            return R;
        }

        public float[,,] To3DArray()
        {
            float[,,] R = new float[Axis.XCount, Axis.YCount, Axis.ZCount];
            int nXY = Axis.XCount * Axis.YCount;
            for (int n = 0; n < Data.Length; n++)
                R[n % Axis.XCount, (n % nXY) / Axis.XCount, n / nXY] = (float)Data.GetValue(n);
            return R;
        }
    }

    public class DfsFactory
    {
        public DfsProjection CreateProjectionGeoOrigin(string wkt, double longitude, double latitude, double orientation)
        {
            return new DfsProjection { Type = ProjectionType.Projection, WKTString = wkt, Longitude = longitude, Latitude = latitude, Orientation = orientation };
        }

        public DfsProjection CreateProjectionUndefined()
        {
            return new DfsProjection();
        }

        public DfsTemporalAxis CreateTemporalEqCalendarAxis(eumUnit timeUnit, DateTime start, double startOffset, double timeStep)
        {
            return new DfsTemporalAxis { TimeAxisType = TimeAxisType.CalendarEquidistant, TimeUnit = timeUnit, StartDateTime = start, StartTimeOffset = startOffset, TimeStep = timeStep };
        }

        public DfsTemporalAxis CreateTemporalNonEqCalendarAxis(eumUnit timeUnit, DateTime start)
        {
            return new DfsTemporalAxis { TimeAxisType = TimeAxisType.CalendarNonEquidistant, TimeUnit = timeUnit, StartDateTime = start };
        }

        public DfsTemporalAxis CreateTemporalEqTimeAxis(eumUnit timeUnit, double startOffset, double timeStep)
        {
            return new DfsTemporalAxis { TimeAxisType = TimeAxisType.TimeEquidistant, TimeUnit = timeUnit, StartTimeOffset = startOffset, TimeStep = timeStep };
        }

        public DfsTemporalAxis CreateTemporalNonEqTimeAxis(eumUnit timeUnit)
        {
            return new DfsTemporalAxis { TimeAxisType = TimeAxisType.TimeNonEquidistant, TimeUnit = timeUnit };
        }

        public DfsSpatialAxis CreateAxisEqD0()
        {
            return new DfsSpatialAxis();
        }

        public DfsSpatialAxis CreateAxisEqD2(eumUnit unit, int nX, double x0, double dX, int nY, double y0, double dY)
        {
            return new DfsSpatialAxis { Dimension = 2, Unit = unit, XCount = nX, X0 = x0, Dx = dX, YCount = nY, Y0 = y0, Dy = dY };
        }

        public DfsSpatialAxis CreateAxisEqD3(eumUnit unit, int nX, double x0, double dX, int nY, double y0, double dY, int nZ, double z0, double dZ)
        {
            return new DfsSpatialAxis { Dimension = 3, Unit = unit, XCount = nX, X0 = x0, Dx = dX, YCount = nY, Y0 = y0, Dy = dY, ZCount = nZ, Z0 = z0, Dz = dZ };
        }

        public DfsCustomBlock CreateCustomBlock(string name, float[] values)
        {
            return new DfsCustomBlock { Name = name, Values = values };
        }
    }

    public class DfsDynamicItemBuilder
    {
        DfsDynamicItemInfo item = new DfsDynamicItemInfo();

        public void Set(string name, eumQuantity quantity, DfsSimpleType simpleType)
        {
            item.Name = name;
            item.Quantity = quantity;
            item.SimpleType = simpleType;
        }

        public void SetValueType(DataValueType valueType)
        {
            item.ValueType = valueType;
        }

        public void SetAxis(DfsSpatialAxis axis)
        {
            item.SpatialAxis = axis;
        }

        /// <summary>
        /// Ignores all three coordinates in this stub, so they are neither stored nor written; the
        /// real item builder records them as the item's reference coordinates.
        /// </summary>
        public void SetReferenceCoordinates(float x, float y, float z)
        {
        }

        public DfsDynamicItemInfo GetDynamicItemInfo()
        {
            return item;
        }
    }

    public class DfsBuilder
    {
        internal DfsFileInfo info = new DfsFileInfo { Projection = new DfsProjection(), TimeAxis = new DfsTemporalAxis(), DeleteValueFloat = 1e-35f, CustomBlocks = new List<DfsCustomBlock>() };
        internal DfsSpatialAxis axis = new DfsSpatialAxis();
        internal List<DfsDynamicItemInfo> items = new List<DfsDynamicItemInfo>();
        internal List<DfsStaticItem> statics = new List<DfsStaticItem>();
        internal string path;

        public static DfsBuilder Create(string fileTitle, string appTitle, int appVersion)
        {
            return Init(new DfsBuilder(), fileTitle, appTitle, appVersion);
        }

        protected static T Init<T>(T builder, string fileTitle, string appTitle, int appVersion) where T : DfsBuilder
        {
            builder.info.FileTitle = fileTitle;
            builder.info.ApplicationTitle = appTitle;
            builder.info.ApplicationVersion = appVersion;
            return builder;
        }

        public float DeleteValueFloat
        {
            get { return info.DeleteValueFloat; }
            set { info.DeleteValueFloat = value; }
        }

        public void SetDataType(int dataType) { info.DataType = dataType; }
        public void SetGeographicalProjection(DfsProjection projection) { info.Projection = projection; }
        public void SetTemporalAxis(DfsTemporalAxis timeAxis) { info.TimeAxis = timeAxis; }
        public void SetSpatialAxis(DfsSpatialAxis spatialAxis) { axis = spatialAxis; }
        /// <summary>
        /// Does nothing in this stub, and no statistics are written; the real builder records this
        /// statistics type for the items in the file.
        /// </summary>
        public void SetItemStatisticsType(StatType statType) { }
        public void AddCustomBlock(DfsCustomBlock block) { info.CustomBlocks.Add(block); }
        public DfsDynamicItemBuilder CreateDynamicItemBuilder() { return new DfsDynamicItemBuilder(); }
        public void AddDynamicItem(DfsDynamicItemInfo item) { items.Add(item); }

        public void AddDynamicItem(string name, eumQuantity quantity, DfsSimpleType simpleType, DataValueType valueType)
        {
            items.Add(new DfsDynamicItemInfo { Name = name, Quantity = quantity, SimpleType = simpleType, ValueType = valueType, SpatialAxis = axis });
        }

        /// <summary>
        /// Creates the file; the static items follow, then GetFile for the time steps
        /// </summary>
        public void CreateFile(string fileName)
        {
            // Leaves an empty file in this stub: the header and static items reach the disk only
            // in GetFile, and nothing checks that the builder's header data was set. The real
            // CreateFile validates the builder and writes the header at once.
            File.WriteAllBytes(fileName, new byte[0]);
            path = fileName;
        }

        public void AddStaticItem(string name, eumQuantity quantity, Array data)
        {
            // Converts any numeric array to floats in this stub, so double static data loses
            // precision; the real library can store double static items.
            statics.Add(new DfsStaticItem { Name = name, Quantity = quantity, Data = DfsFile.ToFloats(data) });
        }

        public IDfsFile GetFile()
        {
            return Write(new DfsFile());
        }

        protected T Write<T>(T file) where T : DfsFile
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
                DfsFile.WriteHeader(w, info, axis, items, statics);
            file.Open(path, true, false);
            return file;
        }
    }

    public static class DfsFileFactory
    {
        public static IDfsFile DfsGenericOpen(string fileName)
        {
            return DfsFile.Open(new DfsFile(), fileName, false);
        }

        public static dfs123.Dfs2File Dfs2FileOpen(string fileName)
        {
            return DfsFile.Open(new dfs123.Dfs2File(), fileName, false);
        }

        public static dfs123.Dfs2File Dfs2FileOpenEdit(string fileName)
        {
            return DfsFile.Open(new dfs123.Dfs2File(), fileName, true);
        }

        public static dfs123.Dfs3File Dfs3FileOpenEdit(string fileName)
        {
            return DfsFile.Open(new dfs123.Dfs3File(), fileName, true);
        }
    }

    public class DfsFile : IDfsFile
    {
        const string Magic = "EvnoMex dfs stand-in 1";
        FileStream fs;
        BinaryReader br;
        BinaryWriter bw;
        long dataStart, stepSize;
        long[] itemOffset;
        int next;
        DfsFileInfo info;
        List<DfsDynamicItemInfo> items;
        List<DfsStaticItem> statics;

        public IDfsFileInfo FileInfo { get { return info; } }
        public IList<DfsDynamicItemInfo> ItemInfo { get { return items; } }
        public DfsSpatialAxis SpatialAxis { get; private set; }

        /// <summary>
        /// Opened read-only, or with okEdit to be overwritten step by step from the first
        /// </summary>
        internal static T Open<T>(T file, string fileName, bool okEdit) where T : DfsFile
        {
            file.Open(fileName, okEdit, okEdit);
            return file;
        }

        /// <summary>
        /// okWrite: time steps may be written; okEdit: they are overwritten from the first, else appended
        /// </summary>
        internal void Open(string fileName, bool okWrite, bool okEdit)
        {
            fs = new FileStream(fileName, FileMode.Open, okWrite ? FileAccess.ReadWrite : FileAccess.Read, FileShare.ReadWrite);
            try
            {
                br = new BinaryReader(fs);
                if (br.ReadString() != Magic) throw new IOException("Not a dfs file: " + fileName);
                DfsSpatialAxis axis;
                ReadHeader(br, out info, out axis, out items, out statics);
                SpatialAxis = axis;
                dataStart = fs.Position;
                itemOffset = new long[items.Count];
                stepSize = 0;
                for (int i = 0; i < items.Count; i++)
                {
                    itemOffset[i] = stepSize;
                    stepSize += 8 + (items[i].SimpleType == DfsSimpleType.Double ? 8L : 4L) * items[i].SpatialAxis.ElementCount;
                }
                if (okWrite) bw = new BinaryWriter(fs);
                next = okWrite && !okEdit ? RecordCount() : 0;
                info.TimeAxis.NumberOfTimeSteps = stepSize > 0 ? (int)((fs.Length - dataStart) / stepSize) : 0;
            }
            catch
            {
                fs.Dispose();
                throw;
            }
        }

        int RecordCount()
        {
            return items.Count * (stepSize > 0 ? (int)((fs.Length - dataStart) / stepSize) : 0);
        }

        long RecordPosition(int record)
        {
            return dataStart + (record / items.Count) * stepSize + itemOffset[record % items.Count];
        }

        IDfsItemData ReadRecord(int record)
        {
            if (record < 0 || record >= RecordCount()) return null;
            if (bw != null) bw.Flush();
            fs.Position = RecordPosition(record);
            DfsDynamicItemInfo item = items[record % items.Count];
            DfsItemData d = new DfsItemData { ItemNumber = record % items.Count + 1, Axis = item.SpatialAxis };
            d.Time = br.ReadDouble();
            bool okDouble = item.SimpleType == DfsSimpleType.Double;
            Array data = okDouble ? (Array)new double[item.SpatialAxis.ElementCount] : new float[item.SpatialAxis.ElementCount];
            for (int n = 0; n < data.Length; n++) data.SetValue(okDouble ? (object)br.ReadDouble() : br.ReadSingle(), n);
            d.Data = data;
            return d;
        }

        public IDfsItemData ReadItemTimeStep(int itemNumber, int timestepIndex)
        {
            return ReadRecord(timestepIndex * items.Count + itemNumber - 1);
        }

        public IDfsItemData ReadItemTimeStepNext()
        {
            return ReadRecord(next++);
        }

        public void WriteItemTimeStepNext(double time, Array data)
        {
            DfsDynamicItemInfo item = items[next % items.Count];
            bool okDouble = item.SimpleType == DfsSimpleType.Double;
            fs.Position = RecordPosition(next);
            bw.Write(time);
            for (int n = 0; n < item.SpatialAxis.ElementCount; n++) // data of the item's type, else an InvalidCastException
            {
                if (okDouble) bw.Write((double)data.GetValue(n));
                else bw.Write((float)data.GetValue(n));
            }
            next++;
            if (next % items.Count == 0)
                info.TimeAxis.NumberOfTimeSteps = Math.Max(info.TimeAxis.NumberOfTimeSteps, next / items.Count);
        }

        /// <summary>
        /// Static item number k (from 1), null when there is none
        /// </summary>
        public DfsStaticItem ReadStaticItem(int k)
        {
            return k >= 1 && k <= statics.Count ? statics[k - 1] : null;
        }

        public void Close()
        {
            if (bw != null) bw.Flush();
            fs.Dispose();
        }

        internal static float[] ToFloats(Array data)
        {
            float[] R = new float[data.Length];
            for (int n = 0; n < R.Length; n++) R[n] = Convert.ToSingle(data.GetValue(n));
            return R;
        }

        #region Layout
        internal static void WriteHeader(BinaryWriter w, DfsFileInfo info, DfsSpatialAxis axis, List<DfsDynamicItemInfo> items, List<DfsStaticItem> statics)
        {
            w.Write(Magic);
            w.Write(info.FileTitle ?? ""); w.Write(info.ApplicationTitle ?? ""); w.Write(info.ApplicationVersion); w.Write(info.DataType);
            DfsProjection p = info.Projection;
            w.Write((int)p.Type); w.Write(p.WKTString ?? ""); w.Write(p.Longitude); w.Write(p.Latitude); w.Write(p.Orientation);
            DfsTemporalAxis t = info.TimeAxis;
            w.Write((int)t.TimeAxisType); w.Write((int)t.TimeUnit); w.Write(t.StartDateTime.Ticks); w.Write(t.StartTimeOffset); w.Write(t.TimeStep);
            w.Write(info.DeleteValueFloat);
            w.Write(info.CustomBlocks.Count);
            foreach (DfsCustomBlock c in info.CustomBlocks)
            {
                w.Write(c.Name);
                WriteFloats(w, c.Values);
            }
            WriteAxis(w, axis);
            w.Write(items.Count);
            foreach (DfsDynamicItemInfo i in items)
            {
                w.Write(i.Name); WriteQuantity(w, i.Quantity); w.Write((int)i.SimpleType); w.Write((int)i.ValueType);
                WriteAxis(w, i.SpatialAxis);
            }
            w.Write(statics.Count);
            foreach (DfsStaticItem s in statics)
            {
                w.Write(s.Name); WriteQuantity(w, s.Quantity);
                WriteFloats(w, (float[])s.Data);
            }
        }

        static void ReadHeader(BinaryReader r, out DfsFileInfo info, out DfsSpatialAxis axis, out List<DfsDynamicItemInfo> items, out List<DfsStaticItem> statics)
        {
            info = new DfsFileInfo { FileTitle = r.ReadString(), ApplicationTitle = r.ReadString(), ApplicationVersion = r.ReadInt32(), DataType = r.ReadInt32() };
            info.Projection = new DfsProjection { Type = (ProjectionType)r.ReadInt32(), WKTString = r.ReadString(), Longitude = r.ReadDouble(), Latitude = r.ReadDouble(), Orientation = r.ReadDouble() };
            info.TimeAxis = new DfsTemporalAxis { TimeAxisType = (TimeAxisType)r.ReadInt32(), TimeUnit = (eumUnit)r.ReadInt32(), StartDateTime = new DateTime(r.ReadInt64()), StartTimeOffset = r.ReadDouble(), TimeStep = r.ReadDouble() };
            info.DeleteValueFloat = r.ReadSingle();
            info.CustomBlocks = new List<DfsCustomBlock>();
            for (int n = r.ReadInt32(); n > 0; n--)
                info.CustomBlocks.Add(new DfsCustomBlock { Name = r.ReadString(), Values = ReadFloats(r) });
            axis = ReadAxis(r);
            items = new List<DfsDynamicItemInfo>();
            for (int n = r.ReadInt32(); n > 0; n--)
                items.Add(new DfsDynamicItemInfo { Name = r.ReadString(), Quantity = ReadQuantity(r), SimpleType = (DfsSimpleType)r.ReadInt32(), ValueType = (DataValueType)r.ReadInt32(), SpatialAxis = ReadAxis(r) });
            statics = new List<DfsStaticItem>();
            for (int n = r.ReadInt32(); n > 0; n--)
                statics.Add(new DfsStaticItem { Name = r.ReadString(), Quantity = ReadQuantity(r), Data = ReadFloats(r) });
        }

        static void WriteAxis(BinaryWriter w, DfsSpatialAxis a)
        {
            w.Write(a.Dimension); w.Write((int)a.Unit);
            w.Write(a.XCount); w.Write(a.X0); w.Write(a.Dx);
            w.Write(a.YCount); w.Write(a.Y0); w.Write(a.Dy);
            w.Write(a.ZCount); w.Write(a.Z0); w.Write(a.Dz);
        }

        static DfsSpatialAxis ReadAxis(BinaryReader r)
        {
            return new DfsSpatialAxis
            {
                Dimension = r.ReadInt32(), Unit = (eumUnit)r.ReadInt32(),
                XCount = r.ReadInt32(), X0 = r.ReadDouble(), Dx = r.ReadDouble(),
                YCount = r.ReadInt32(), Y0 = r.ReadDouble(), Dy = r.ReadDouble(),
                ZCount = r.ReadInt32(), Z0 = r.ReadDouble(), Dz = r.ReadDouble()
            };
        }

        static void WriteQuantity(BinaryWriter w, eumQuantity q)
        {
            w.Write(q == null ? 0 : q.ItemInt);
            w.Write(q == null ? 0 : q.UnitInt);
        }

        static eumQuantity ReadQuantity(BinaryReader r)
        {
            return new eumQuantity { ItemInt = r.ReadInt32(), UnitInt = r.ReadInt32() };
        }

        static void WriteFloats(BinaryWriter w, float[] values)
        {
            w.Write(values.Length);
            foreach (float v in values) w.Write(v);
        }

        static float[] ReadFloats(BinaryReader r)
        {
            float[] R = new float[r.ReadInt32()];
            for (int n = 0; n < R.Length; n++) R[n] = r.ReadSingle();
            return R;
        }
        #endregion
    }
}
