/*
 * Handles the events behind the simulator hardware choices and a few utility buttons. Every
 * hardware dropdown feeds one shared handler that tells the boxes apart by control name and writes
 * the choice into currentChoice.cData, and most of them into fstsd too. Tracking-type changes
 * drive the interface and tracking-system boxes, whose own handlers refuse pairings that don't
 * match the tracking type and put back the last stored value. Resync and grab-local each refresh
 * data, then set whichOne and start the FadeSaveChanges timer. The other handlers toggle template
 * images, open the site's config file in Notepad, open the support page and write the
 * swing-analysis INI flag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Systool3
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// One handler for every hardware ComboBox, picking its branch by the sender's Name, so
        /// renaming a control in the designer silently stops its branch from running.
        /// </summary>
        private void DropDown_IndexChanged(object sender, EventArgs e)
        {
            var box = (ComboBox)sender;
            string boxName = box.Name;
            if (boxName != null)
            {
                if (boxName == "CBoxComputer")
                {
                    if (box.Text.Equals("Other"))
                    {
                        Comp_Other_Lbl.Visible = true;
                        Sim_Computer_TxBx.Visible = true;
                        // Takes whatever the text box holds now; later typing keeps simComp
                        // current through textBoxComputer_TextChanged.
                        currentChoice.cData.simComp = "Other - " + Sim_Computer_TxBx.Text;
                    }
                    else
                    {
                        Comp_Other_Lbl.Visible = false;
                        Sim_Computer_TxBx.Visible = false;
                        labelComputer.Text = box.Text;
                        currentChoice.cData.simComp = box.Text;
                    }
                }
                else
                {
                    if (boxName == "CBoxSwingCata")
                    {
                        SCPackage_Result_Lbl.Text = box.Text;
                        currentChoice.cData.simSC = box.Text;
                        // A package of "None" hides the comment labels; any other choice shows the
                        // matching entry of SwingCataOptions, which is read at the same position
                        // as the dropdown item.
                        fstsd.SCpackage = box.Text;

                        if (box.Text.Equals("None"))
                        {
                            labelSCField.Visible = false;
                            labelSCNoWrite.Visible = false;

                        }
                        else
                        {
                            labelSCField.Visible = true;
                            labelSCNoWrite.Visible = true;
                            labelSCField.Text = SwingCataOptions[box.SelectedIndex].comment;
                        }
                    }
                    else
                    {
                        if (boxName == "CBoxProjGroup")
                        {
                            currentChoice.cData.simProj1 = box.Text;
                            if (box.Text.Equals("Other"))
                            {
                                labelProjOther.Visible = true;
                                textProjOther.Visible = true;
                                CBoxProjSpec.Items.Clear();
                                CBoxProjSpec.Enabled = false;
                                // With "Other" the spec box is emptied and disabled, and the free
                                // text becomes simProj2, kept current by
                                // textProjOther_TextChanged.
                                currentChoice.cData.simProj2 = textProjOther.Text;
                            }
                            else
                            {
                                labelProjOther.Visible = false;
                                textProjOther.Visible = false;
                                CBoxProjSpec.Enabled = true;
                                // The group's position in the dropdown picks the entry of
                                // ProjectorOptions that fills the spec box, and simProj2 stays
                                // empty until a spec is chosen.
                                FillThisCBox(CBoxProjSpec, ProjectorOptions[box.SelectedIndex]);
                                currentChoice.cData.simProj2 = "";
                            }
                        }
                        else
                        {
                            if (boxName == "CBoxProjSpec")
                            {
                                labelProj.Text = box.Text;
                                currentChoice.cData.simProj2 = box.Text;
                                fstsd.Projector = box.Text;
                            }
                            else
                            {
                                if (boxName == "CBoxInterface")
                                {
                                    // "Hub" is allowed exactly when trackType is "Linescan". For
                                    // example, Hub with "Linescan" is accepted, while Hub with
                                    // "Gen3 Linescan" or "DSP 2.5" with "Linescan" is rejected.
                                    if ((box.Text.Equals("Hub") && currentChoice.cData.trackType == "Linescan") || (!box.Text.Equals("Hub") && currentChoice.cData.trackType != "Linescan"))
                                    {
                                        currentChoice.cData.trackInterface = box.Text;
                                        fstsd.Interface = box.Text;
                                    }
                                    else
                                    {
                                        // Rejecting the choice by setting SelectedIndex fires this
                                        // handler again with the stored interface, which then
                                        // passes the check. If the stored value isn't in the list,
                                        // IndexOf gives -1 and the selection is cleared.
                                        CBoxInterface.SelectedIndex = CBoxInterface.Items.IndexOf(currentChoice.cData.trackInterface);
                                    }
                                }
                                else
                                {
                                    if (boxName == "CBoxTrackSys")
                                    {
                                        // "None" is accepted only for the two linescan tracking
                                        // types; for other types the box goes back to the stored
                                        // trackSystemType the same way.
                                        if (!box.Text.Equals("None") || currentChoice.cData.trackType == "Linescan" || currentChoice.cData.trackType == "Gen3 Linescan")
                                        {
                                            currentChoice.cData.trackSystemType = box.Text;
                                            fstsd.TrackingSystem = box.Text;
                                        }
                                        else
                                        {
                                            CBoxTrackSys.SelectedIndex = CBoxTrackSys.Items.IndexOf(currentChoice.cData.trackSystemType);
                                        }
                                    }
                                    else
                                    {
                                        if (boxName == "CBoxTrackType")
                                        {
                                            // trackType is stored before the dependent boxes are
                                            // set below, so their re-entrant calls to this handler
                                            // are checked against the new type; for example, "Hub"
                                            // passes the interface check only because trackType is
                                            // already "Linescan".
                                            currentChoice.cData.trackType = box.Text;
                                            fstsd.TrackingType = box.Text;
                                            // mainButton9 is shown for every type and hidden again
                                            // only for "Gen3 Linescan".
                                            mainButton9.Show();
                                            bool isLinescan = currentChoice.cData.trackType.Equals("Linescan");
                                            if (isLinescan)
                                            {
                                                CBoxInterface.SelectedIndex = CBoxInterface.Items.IndexOf("Hub");
                                                CBoxInterface.Enabled = false;
                                                CBoxTrackSys.SelectedIndex = CBoxTrackSys.Items.IndexOf("None");
                                                CBoxTrackSys.Enabled = false;
                                                // sportCalIni is swapped only for the two linescan
                                                // types; any other type leaves it as it was.
                                                sportCalIni = sportsCalIniTemp;
                                            }
                                            else
                                            {
                                                if (currentChoice.cData.trackType.Equals("Gen3 Linescan"))
                                                {
                                                    CBoxInterface.SelectedIndex = CBoxInterface.Items.IndexOf("g3ls");
                                                    CBoxInterface.Enabled = false;
                                                    CBoxTrackSys.SelectedIndex = CBoxTrackSys.Items.IndexOf("None");
                                                    CBoxTrackSys.Enabled = false;
                                                    sportCalIni = g3lsSportsCalIni;
                                                    mainButton9.Hide();
                                                }
                                                else
                                                {
                                                    CBoxInterface.SelectedIndex = CBoxInterface.Items.IndexOf("DSP 2.5");
                                                    CBoxInterface.Enabled = true;
                                                    CBoxTrackSys.SelectedIndex = CBoxTrackSys.Items.IndexOf("Gen 2, Black");
                                                    CBoxTrackSys.Enabled = true;
                                                }
                                            }
                                            // A Sport version reads its calibration INI; any other
                                            // product line reads it with a linescan type.
                                            if (currentChoice.cData.productLine != "Sport" && (isLinescan || currentChoice.cData.trackType.Equals("Gen3 Linescan"))
                                                && sportCalIni.Read("user name", "SYSTEM SETUP") != "demo" && sportCalIni.Read("user name", "SYSTEM SETUP") != null)
                                            {
                                                StoreLSCalibration("DropDown_IndexChanged() - linescan track type");
                                            }
                                            // Runs after all dependent boxes are set and disabled,
                                            // so it sees the final tracking setup.
                                            ControlPanelVisibility();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keeps the "Other - " prefix in step with the combo branch, which builds the same string.
        /// </summary>
        private void textBoxComputer_TextChanged(object sender, EventArgs e)
        {
            currentChoice.cData.simComp = "Other - " + Sim_Computer_TxBx.Text;
        }
        private void textProjOther_TextChanged(object sender, EventArgs e)
        {
            currentChoice.cData.simProj2 = textProjOther.Text;
        }
        private void labelWebsite_Click(object sender, EventArgs e)
        {
            // Opens the support page with the system's default handler; any failure is swallowed,
            // so nothing is shown.
            try
            { Process.Start("http://support.vendor.example"); }
            catch
            { }
        }
        private void buttonResync_Click(object sender, EventArgs e)
        {
            // Brings the visible sim fields and currentChoice back to the saved data before
            // defaults are filled and the whole project is saved, so the save writes the restored
            // values.
            OverwriteVisibleFields(savedChoice.cData, "sim");
            currentChoice.getOverwrittenBy(savedChoice, "sim");
            // whichOne is set to 5 here and 6 in grab-local, in both cases before FadeSaveChanges
            // starts.
            whichOne = 5;
            ModifySCLabelsThisWay(InitialColor);
            FadeSaveChanges.Start();

            // Fills empty fields across all tabs, then saves all tabs with false as the second
            // argument.
            setEmptyDefaults("All");
            SaveTheProject("All", false);
        }
        private void buttonGrabLocalInfo_Click(object sender, EventArgs e)
        {
            // Gathers local data for all tabs, then marks the labels with InitialColor and starts
            // the fade, like resync but without saving.
            GenerateData("All");
            whichOne = 6;
            ModifySCLabelsThisWay(InitialColor);
            FadeSaveChanges.Start();
        }
        private void richTextBox4_Enter(object sender, EventArgs e)
        {
            // Moves focus away as soon as the box is entered, so it never keeps the keyboard
            // cursor.
            label_tech_history.Focus();
        }
        private void hideShowTemplatesButton_Click(object sender, EventArgs e)
        {
            // isHiding records the current state, and the button text names the next action
            // ("Show" while hidden).
            if (!isHiding)
            {
                ISC_Left.Image = null;
                ISC_Mid.Image = null;
                ISC_Right.Image = null;
                Ion_Left.Image = null;
                Ion_Mid.Image = null;
                Ion_Right.Image = null;
                isHiding = true;
                hideShowTemplatesButton.Text = "Show";
            }
            else
            {
                // Showing reloads the images through LoadBackgroundInfo, because hiding cleared
                // them from the six picture boxes.
                LoadBackgroundInfo();
                isHiding = false;
                hideShowTemplatesButton.Text = "Hide";
            }
        }
        private void yamlDisplayButton_Click(object sender, EventArgs e)
        {
            // yamlDefaultPath is joined with no separator, so it must end with one; a folder
            // "Smith" gives yamlDefaultPath + "Smith\Smith.yaml", or "Smith\Smith.torbenia" when
            // isTORBENIA is set.
            string path = yamlDefaultPath + currentChoice.custFolderName + "\\" +
                currentChoice.custFolderName +
                (currentChoice.isTORBENIA ? ".torbenia" : ".yaml");
            if (File.Exists(path))
            {
                // Opens the file in Notepad only when it exists; otherwise the user is asked to
                // save all tabs first.
                Process.Start("notepad.exe", "\"" + path + "\"");
            }
            else
            {
                MessageBox.Show("Error: yaml file does not exist. Please apply a save (all tabs) to generate the needed file, then try again.");
            }
        }
        private void SetFSGolfSwingCatValue(bool enabled)
        {
            // Does nothing when fsGolfConfigIni is null; otherwise it writes SwingCatalystEnabled
            // as "1" or "0" under the "Swing Catalyst" section.
            if (fsGolfConfigIni != null)
            {
                fsGolfConfigIni.Write("SwingCatalystEnabled", enabled ? "1" : "0", "Swing Catalyst");
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose, not from a finalizer,
            // and the base class always runs afterwards.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
