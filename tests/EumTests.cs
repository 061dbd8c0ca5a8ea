/*
 * Tests the unit and quantity table loaded from EUM.xml in the toolbox folder: lookup by
 * description, conversion to base units, and the undefined quantity for an unknown description. It
 * also tests the failure and message when a row does not parse, and the score that compares two
 * item descriptions.
 */
using System;
using System.IO;
using DHI.Generic.MikeZero;
using EvnoMex;
using Xunit;

namespace EvnoMex.Tests
{
    public class EumTests
    {
        [Fact]
        public void ShippedEumFileGivesQuantitiesByDescription()
        {
            // installed as the toolbox does: the test host is not the program, so the program's folder is not searched
            Directory.CreateDirectory(Registration.GetGartenixToolboxPath());
            // The copy overwrites any EUM.xml already in the toolbox folder.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EUM.xml"), Path.Combine(Registration.GetGartenixToolboxPath(), "EUM.xml"), true);
            EUM_2012r eum = new EUM_2012r();
            Assert.True(eum.okRead);
            // The lowercase "rainfall" is expected to find "Rainfall", so the lookup ignores case.
            eumQuantity q = eum.GetQuantityFromDescription("rainfall");
            Assert.Equal("Rainfall", q.ItemDescription);
            Assert.Equal(eumUnit.eumUmillimeter, q.Unit);
            Assert.Equal(0.005, eumUtil.ConvertToBase(q.Unit, 5), 9);
            eumQuantity u = eum.GetQuantityFromDescription("No such item");
            Assert.Equal(eumQuantity.UnDefined.ItemInt, u.ItemInt);
            Assert.Equal(eumQuantity.UnDefined.UnitInt, u.UnitInt);

            // a row that does not parse: the load fails and says so
            string file = Path.Combine(Registration.GetGartenixToolboxPath(), "EUM.xml");
            // The single row has a non-numeric Id.
            File.WriteAllText(file, "<EUM><Table Name=\"Units\"><Rows><Row Ident=\"eumUmeter\" Id=\"one\" Description=\"meter\" Abbreviation=\"m\" Expression=\"m\" /></Rows></Table></EUM>");
            try
            {
                bool ok = true;
                // LoadEUM is expected to show a message box. Answer closes it with OK and collects
                // its text. ok starts as true, so the assertion below shows that LoadEUM itself
                // returned false.
                var texts = FormHelper.Answer(() => ok = eum.LoadEUM(), null, System.Windows.Forms.DialogResult.OK);
                Assert.False(ok);
                Assert.False(eum.okRead);
                Assert.StartsWith("Unable to parse the file EUM.xml", Assert.Single(texts));
            }
            finally
            {
                // The shipped table is put back even after a failed assertion, so later tests that
                // load EUM.xml find a valid file.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EUM.xml"), file, true);
            }
        }

        [Fact]
        public void ScoreItemsCountsMatches()
        {
            // Each of the three pairs that match ignoring case scores one point. Rain/rain,
            // Rainfall/RAINFALL and mm/MM give 3; in the second call only Rainfall matches, giving
            // 1.
            Assert.Equal(3, EUM_2012r.ScoreItems("Rain", "Rainfall", "mm", "rain", "RAINFALL", "MM"));
            Assert.Equal(1, EUM_2012r.ScoreItems("Rain", "Rainfall", "mm", "Flow", "Rainfall", "m"));
            Assert.Equal(0, EUM_2012r.ScoreItems("a", "b", "c", "d", "e", "f"));
        }
    }
}
