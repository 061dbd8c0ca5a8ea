namespace EvnoMex
{
    public class SegmentL1D 
    {
        // array operations to SegmentL as object
        /// <summary>
        ///  copia.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static SegmentL[] Copy(SegmentL[] s)
        {
            SegmentL[] s0 = new SegmentL[s.Length];
            // Each element is copied, so the result shares no segments with s. A null element
            // throws.
            for (int k = 0; k < s.Length; k++) s0[k] = s[k].Copy();
            return s0;
        }
        /// <summary>
        /// copia només els k1:k2
        /// </summary>
        /// <param name="s"></param>
        /// <param name="k1"></param>
        /// <param name="k2"></param>
        /// <returns></returns>
        public static SegmentL[] Copy(SegmentL[] s, int k1, int k2)
        {
            // The range k1..k2 is inclusive, so k1=2 and k2=4 copies 3 segments. k2=k1-1 gives an
            // empty array.
            SegmentL[] s1 = new SegmentL[k2 - k1 + 1];
            for (int k = k1; k <= k2; k++) s1[k - k1] = s[k].Copy();
            return s1;
        }
        /// <summary>
        ///  Redimensiona mantenint l'antic contingut
        /// </summary>
        /// <param name="s"></param>
        /// <param name="nS1"></param>
        /// <returns></returns>
        public static SegmentL[] ReDim(SegmentL[] s, int nS1)
        {
            SegmentL[] s1 = new SegmentL[nS1];
            // Only min(nS1, old length) segments are copied. Shrinking 5 to 3 keeps indexes 0..2,
            // and growing leaves the new slots null.
            int nak = nS1 < s.Length ? nS1 : s.Length;
            for (int k = 0; k < nak; k++) s1[k] = s[k].Copy();
            return s1;
        }
        /// <summary>
        ///  en format array per a observar en el watch
        /// </summary>
        /// <param name="s"></param>
        /// <param name="sDoubleFormat"></param>
        /// <returns></returns>
        public static string ToString(SegmentL[] s, string sDoubleFormat)
        {
            string ss = "";
            // One line is written per segment, so an empty array gives an empty string.
            for (int k = 0; k < s.Length; k++)
                ss += k.ToString() + ":P1="
                    + s[k].P1.ToString(sDoubleFormat)
                    + ",P2="
                    + s[k].P2.ToString(sDoubleFormat)
                    + ",V12="
                    + s[k].V12.ToString(sDoubleFormat)
                    + ",D12="
                    + s[k].D12.ToString(sDoubleFormat)
                    + System.Environment.NewLine;
            return ss;
        }



    }

}
