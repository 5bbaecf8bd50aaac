/*
 * Starts a sandbox with the form already built, then checks what start-up fills in from the copied
 * drive and seeded databases: the DSP and ion version labels, the hardware combo lists, the rtb_MS
 * text and the three INI-edit entries. Switching to Legacy then narrows the model list to S805 and
 * S825.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Systool3.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsVersionsFillsBoxesAndListsModels()
        {
            using (var sb = new Sandbox())
            {
                // Sandbox() with no argument has already called Start.
                Form1 f = sb.Form;
                Assert.Equal("2.5.1", f.C<Label>("DSPVers_Result_Lbl").Text);
                Assert.Equal("3.0.2", f.C<Label>("IonVers_Result_Lbl").Text);
                Assert.Contains("Other", f.C<ComboBox>("CBoxComputer").Items.Cast<string>());
                Assert.Equal(new[] { "Lumina", "Optivex", "Other" }, f.C<ComboBox>("CBoxProjGroup").Items.Cast<string>());
                Assert.Contains("None", f.C<ComboBox>("CBoxSwingCata").Items.Cast<string>());
                Assert.Contains("Hub", f.C<ComboBox>("CBoxInterface").Items.Cast<string>());
                Assert.Contains("Gen 2, Black", f.C<ComboBox>("CBoxTrackSys").Items.Cast<string>());
                Assert.Equal(new[] { "DSP", "Gen3 Linescan", "Linescan" }, f.C<ComboBox>("CBoxTrackType").Items.Cast<string>());
                Assert.Contains("Active", f.C<RichTextBox>("rtb_MS").Text);
                Assert.Equal(3, f.C<ComboBox>("CBoxIniEdit").Items.Count);

                f.C<RadioButton>("Sim_Legacy_RB").Checked = true;
                Assert.Equal(new[] { "S805", "S825" }, f.C<ComboBox>("Sim_Model_CB").Items.Cast<string>());
            }
        }
    }
}
