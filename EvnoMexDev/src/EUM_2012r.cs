using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Globalization;

using DHI.Generic.MikeZero;

namespace EvnoMex
{ 
    #region EUM_2012r
    /// <summary>
    /// Loads the item and unit tables from EUM.xml and maps item descriptions to eumQuantity
    /// values.
    /// </summary>
    public class EUM_2012r
    {
        // EUM.xml reading properties
        String[] UnitsIdent;
        Int64[] UnitsMzId;
        String[] UnitsDesc, UnitsAbbr, UnitsExpr;

        String[] ItemsIdent, ItemsDesc, ItemsDefaultUnit, ItemsUserUnit;
        Int64[] ItemsMzId;
        int[] ItemsDecimals;
        double[] ItemsDefaultValue;
        String[][] ItemsAllowedUnits;
        // end of EUM.xml reading properties

        public bool okRead;

        public EUM_2012r()
        {
            // The process exits with code 2 when EUM.xml cannot be loaded, so an instance always
            // has both tables.
            if (!LoadEUM()) Environment.Exit(2);
        }

        public bool LoadEUM()
        { 
            // reading EUM.xml file containing information about Mike Zero items and units
        string[] StrPath = { Registration.GetGartenixToolboxPath(), Path.GetDirectoryName(Application.ExecutablePath) };
                    string filename = "EUM.xml";
                    XmlDocument doc = new XmlDocument();
                    okRead = false;
                    foreach (string path in StrPath)
                    if (!okRead)
                        try
                        {
                            doc.Load(Path.Combine(path,filename));
                            okRead = true;
                        }
                        catch
                        {
                        }
                    
                    if (!okRead)
                    {
                        MessageBox.Show("File EUM.xml not found." + Environment.NewLine + "This file is included as part of the installation files, but it can be also copied from the DHI bin directory.", "Error message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                       
                        return okRead;
                    }
                    else
                        try
                        {
                            char[] Separator = { ';' };
                            
                            foreach (XmlNode e in doc.DocumentElement.ChildNodes)
                            {
                                // Only the first attribute is checked: it must be Name, with the
                                // value Units or Items, in any letter case.
                                if (e.Attributes.Count > 0 && e.Attributes[0].Name.Equals("Name",StringComparison.OrdinalIgnoreCase) && e.Attributes[0].InnerText.Equals("Units", StringComparison.OrdinalIgnoreCase))
                                {
                                    foreach (XmlNode c in e.ChildNodes)
                                    {
                                        if (c.Name.Equals("Rows", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // Each Rows element replaces the arrays, so if a table
                                            // has more than one, the last one is kept.
                                            int nUnits= c.ChildNodes.Count;
                                            UnitsIdent = new String[nUnits];
                                            UnitsMzId = new Int64[nUnits];
                                            UnitsDesc = new String[nUnits];
                                            UnitsAbbr = new String[nUnits];
                                            UnitsExpr = new String[nUnits];

                                            int i = 0;
                                            foreach (XmlNode r in c)
                                            {
                                                // Row fields are read by attribute position, not by
                                                // name. A row with fewer attributes fails the whole
                                                // parse, and okRead ends false.
                                                UnitsIdent[i] = r.Attributes[0].InnerText;
                                                UnitsMzId[i] = Int64.Parse(r.Attributes[1].InnerText);
                                                UnitsDesc[i] = r.Attributes[2].InnerText;
                                                UnitsAbbr[i] = r.Attributes[3].InnerText;
                                                UnitsExpr[i] = r.Attributes[4].InnerText;
                                                i++;
                                            }

                                        }
                                    }
                                }
                                else if (e.Attributes.Count > 0 && e.Attributes[0].Name.Equals("Name", StringComparison.OrdinalIgnoreCase) && e.Attributes[0].InnerText.Equals("Items", StringComparison.OrdinalIgnoreCase))
                                {
                                    foreach (XmlNode c in e.ChildNodes)
                                    {
                                        if (c.Name.Equals("Rows", StringComparison.OrdinalIgnoreCase))
                                        {
                                            int nItems = c.ChildNodes.Count;
                                            ItemsIdent = new String[nItems];
                                            ItemsMzId = new Int64[nItems];
                                            ItemsDesc = new String[nItems];
                                            ItemsDecimals = new int[nItems];
                                            ItemsDefaultValue = new Double[nItems];
                                            ItemsDefaultUnit = new String[nItems];
                                            ItemsAllowedUnits = new String[nItems][];
                                            ItemsUserUnit = new String[nItems];

                                            int i = 0;
                                            foreach (XmlNode r in c)
                                            {
                                                ItemsIdent[i] = r.Attributes[0].InnerText;
                                                ItemsMzId[i] = Int64.Parse(r.Attributes[1].InnerText);
                                                ItemsDesc[i] = r.Attributes[2].InnerText;
                                                ItemsDecimals[i] = Int32.Parse(r.Attributes[3].InnerText);
                                                // The invariant culture keeps "0.5" parsing the same
                                                // on any system locale.
                                                ItemsDefaultValue[i] = Double.Parse(r.Attributes[4].InnerText, CultureInfo.InvariantCulture);
                                                ItemsDefaultUnit[i] = r.Attributes[5].InnerText;
                                                // "m;ft" becomes ["m", "ft"]. An empty attribute
                                                // gives one empty entry.
                                                String[] vals = r.Attributes[6].InnerText.Split(Separator);
                                                ItemsAllowedUnits[i] = new String[vals.Length];
                                                for (int j = 0; j < vals.Length; j++) ItemsAllowedUnits[i][j] = vals[j];
                                                ItemsUserUnit[i] = r.Attributes[7].InnerText;
                                                i++;
                                            }

                                        }
                                    }
                                }
                            }
                            String Errs = "";
                            // Both tables are required. A file missing either one is reported and
                            // counts as not read.
                            if (UnitsIdent == null && ItemsIdent == null) 
                                Errs="MikeZero Units and Items information not loaded from file EUM.xml";
                            else
                            {
                                if (UnitsIdent == null) 
                                    Errs = "MikeZero Units information not loaded from file EUM.xml";
                                else if (ItemsIdent == null) 
                                    Errs = "MikeZero Items information not loaded from file EUM.xml";
                            }

                            okRead = Errs.Length == 0;

                            if (!okRead) 
                                MessageBox.Show(Errs, "Error message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        catch (Exception err)
                        {
                            okRead = false;
                            MessageBox.Show("Unable to parse the file EUM.xml" + Environment.NewLine + err.Message, "Error message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                
                return okRead;
        }


        /// <summary>
        /// Counts the case-insensitive matches of name, quantity and unit, from 0 to 3. A null
        /// first-set argument throws, while a null counterpart just doesn't match.
        /// </summary>
        public static int ScoreItems(String n1, String q1, String u1, String n0, String q0, String u0)
        {
            int score = 0;
            if (n1.Equals(n0, StringComparison.OrdinalIgnoreCase)) score++;
            if (q1.Equals(q0, StringComparison.OrdinalIgnoreCase)) score++;
            if (u1.Equals(u0, StringComparison.OrdinalIgnoreCase)) score++;
            return score;
        }

        /// <summary>
        /// Takes the first case-insensitive description match. When its default unit is not among
        /// the units, the item is kept and the unit is UnDefined.
        /// </summary>
        public eumQuantity GetQuantityFromDescription(String sDesc)
        {
            eumQuantity quant = new eumQuantity();

            bool ok = false;
            for (int i = 0; i < ItemsDesc.Length; i++)
            {
                ok = sDesc.Equals(ItemsDesc[i], StringComparison.OrdinalIgnoreCase);
                if (ok)
                {
                    quant.ItemInt = (int)ItemsMzId[i];
                    int d = Array.IndexOf(UnitsIdent,ItemsDefaultUnit[i]);
                    quant.UnitInt = (d==-1) ? eumQuantity.UnDefined.UnitInt: (int)UnitsMzId[d];
                    // Setting i to the length ends the loop at the first match, and ok stays true.
                    i = ItemsDesc.Length;
                }
            }
            // With no match, both item and unit are UnDefined.
            if (!ok)
            {
                quant.ItemInt = eumQuantity.UnDefined.ItemInt;
                quant.UnitInt = eumQuantity.UnDefined.UnitInt;
            }
            
            return quant;
        }
    }
    #endregion
}
