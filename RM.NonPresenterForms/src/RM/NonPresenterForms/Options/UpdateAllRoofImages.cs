/*
 * Regenerates every survey image in a report, showing a wait cursor and a processing window while
 * it runs. Each RoofImage is cloned and updated through a CreateTraceForm. The clone is then
 * swapped into roofReport.Surveys under its key, the old image is disposed, and the report is
 * marked dirty. An InvalidReportException for one image is logged and the loop continues. Any
 * other exception ends the work, and the finally block still restores the cursor and closes the
 * window.
 */
using BradaVik;
using BrinoTra.Types;
using BrinoTra.Types.OutOfPlaceForms;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RM.NonPresenterForms.Options
{
    public static class UpdateAllRoofImages
    {
        public static void Rebuild(Options optionForm, RoofReport roofReport)
        {
            optionForm.Cursor = Cursors.WaitCursor;
            ProcessingForm processingForm = new ProcessingForm("Updating All Site Images...");

            processingForm.Show();
            // Lets the processing window paint before the long work starts.
            Application.DoEvents();
            try
            {
                // Works from a copy because the loop removes and re-adds Surveys entries, and
                // changing a dictionary while enumerating it throws.
                List<RoofImage> roofImages = new List<RoofImage>();
                foreach (var pair in roofReport.Surveys)
                {
                    roofImages.Add(pair.Value);
                }

                foreach (RoofImage roofImage in roofImages)
                {
                    try
                    {
                        RoofImage roofImage2 = (RoofImage)roofImage.Clone();
                        TraceWizard.CreateTraceForm createTraceForm = new TraceWizard.CreateTraceForm(roofImage2);
                        createTraceForm.UpdateRoofImage();
                        Application.DoEvents();
                        string key = roofImage2.Key;
                        // The old image is fetched before Remove so it can be disposed after the
                        // swap.
                        RoofImage old = roofReport.Surveys[key];
                        if (roofReport.Surveys.Remove(key))
                        {
                            old.Dispose();
                            roofReport.Surveys.Add(roofImage2.Key, roofImage2);
                            roofReport.IsDirty = true;
                        }
                    }
                    catch (InvalidReportException ex)
                    {
                        Logger.LogException("PDFOptions::UpdateRoofImage", ex);
                    }
                }

                // Set even when some images failed and were only logged.
                roofReport.ConvertedSunpathTemplates = true;
            }
            finally
            {
                optionForm.Cursor = Cursors.Default;
                processingForm.Close();
                processingForm.Dispose();
            }
        }
    }
}
