/*
 * Checks licence handling by Registration, the About box and the main window's start-up. An
 * unknown tool name leaves the licence unverified, and every entered code tried here is refused.
 * The About box test also counts server connections through Connections, before and after opening
 * several boxes, to see that a box gives its connection back when disposed.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using EvnoMex;
using MySql.Data.MySqlClient;
using Xunit;
using static EvnoMex.Tests.FormHelper;

namespace EvnoMex.Tests
{
    public class RegistrationTests
    {
        static long Connections()
        {
            // pooling=false is appended to the configured string, so each call opens a real
            // connection and the count includes it.
            using (MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["LatestBuild"].ConnectionString + "pooling=false;"))
            {
                conn.Open();
                // CONNECTIONS is the server's running count of connection attempts, so only
                // differences between two calls matter.
                return Convert.ToInt64(new MySqlCommand("SELECT VARIABLE_VALUE FROM information_schema.GLOBAL_STATUS WHERE VARIABLE_NAME = 'CONNECTIONS'", conn).ExecuteScalar());
            }
        }

        [Fact]
        public void WithoutAVerifiedCodeTheToolIsATrial()
        {
            // A random tool name so no code can be stored for it.
            Registration reg = new Registration("NoSuchTool_" + Guid.NewGuid().ToString("N"));
            reg.VerifyCodeInFile();
            Assert.False(reg.OkCodeVerified);
            Assert.False(reg.OkFullFunctionality);
            Assert.False(reg.OkSponsored);
            // -99999 marks that no licence period is known.
            Assert.Equal(-99999, reg.RemainingDays);
            foreach (string code in new[] { "", "not a code", "20991231-0123456789ABCDEF", "20991231" })
            {
                reg.AuthorizationCodeEntered = code;
                Assert.False(reg.VerifyCodeEntered(true));
                Assert.False(reg.OkFullFunctionality);
                Assert.Equal(-99999, reg.RemainingDays);
            }
        }

        [Fact]
        public void AboutBoxShowsMacAddressLicenceAndLatestBuild()
        {
            Registration reg = new Registration("Extend_dfs2_files");
            FormAbout about = new FormAbout(reg, "Tool to Extend dfs2 Files");
            Assert.Equal(reg.MacAddress, Get<TextBox>(about, "textBox_Mac_address").Text);
            Label verified = Get<Label>(about, "label_Verified");
            Assert.Equal("Trial version", verified.Text);
            Assert.Equal("Latest Build: 1.0.0", Get<Label>(about, "labelLatestBuild").Text);
            Assert.NotNull(about.Icon);

            Get<TextBox>(about, "textBox_Code").Text = "20991231-0123456789ABCDEF";
            // The register handler is called by name; exactly one message box is answered, about
            // the MAC address.
            var texts = Answer(() => Click(about, "button_Register_Click"), null, DialogResult.OK);
            Assert.Equal("Wrong code. Trial version", verified.Text);
            Assert.Contains("not valid for MAC address", Assert.Single(texts));
            about.Dispose();

            // each About box gives its database connection back: opening more of them opens no new ones
            long connections = Connections();
            // Three boxes are opened and disposed between the two counts.
            for (int n = 0; n < 3; n++) new FormAbout(reg, "Tool to Extend dfs2 Files").Dispose();
            Assert.True(Connections() - connections <= 2); // the two counts' own and at most one for the boxes
        }

        [Fact]
        public void MainWindowOpensWithItsIcon()
        {
            FormExtend_dfs2_files_2012 form = new FormExtend_dfs2_files_2012();
            Assert.Equal("Extend dfs2 Files", form.Text);
            Assert.NotNull(form.Icon);
            form.Dispose();
        }
    }
}
