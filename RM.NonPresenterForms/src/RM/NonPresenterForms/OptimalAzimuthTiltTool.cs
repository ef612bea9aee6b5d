/*
 * Searches a grid of panel azimuth and tilt angles for the pair that gives the highest yearly
 * radiation total, and estimates beforehand how long the search will take. The constructor times
 * ten sample evaluations to get an average cost per evaluation. Each edit of the range boxes
 * re-parses all six values into fields and recomputes the step counts and the estimated time. The
 * Calculate button then walks that grid on the UI thread, using the same fields. It relies on
 * Application.DoEvents so the Stop button can set a flag that ends the walk early.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using BradaVik;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.OutOfPlaceForms;
using BrinoTra.Types.PVWatts;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;
using   BrinoTra.Types.WdfFile;

namespace RM.NonPresenterForms
{
  public class OptimalAzimuthTiltTool : DevExpress.XtraEditors.XtraForm
  {
    private readonly RoofImage _roofImage;
    private readonly RoofDesign _roofDesign;

    /// <summary>
    /// Average milliseconds per yearly evaluation, measured at construction. It stays 0 if no
    /// weather data was available.
    /// </summary>
    private double _oneYearTime;
    /// <summary>
    /// The six range fields below are written only by UpdateEstimatedTime's parsing, and
    /// btnCalcuate_Click reads them as they were last set.
    /// </summary>
    private double _azimuthStart;
    private double _azimuthEnd;
    private double _azimuthInc;
    private double _tiltStart;
    private double _tiltEnd;
    private double _tiltInc;

    /// <summary>
    /// Best pair found by the last search. It is reset to the start angles when each search begins.
    /// </summary>
    private double _optimalAzimuth;
    private double _optimalTilt;

    /// <summary>
    /// Azimuth steps times tilt steps, used as the progress bar maximum.
    /// </summary>
    private int _totalSteps;
    private int _azimuthSteps;

    /// <summary>
    /// Set by btnStop_Click and polled after every evaluation in the search loop.
    /// </summary>
    private bool _stopCalculation;

    private IContainer components;
    private DevExpress.XtraEditors.SimpleButton btnCalcuate;
    private Label label1;
    private Label label2;
    private Label lblEstimatedTime;
    private DevExpress.XtraEditors.TextEdit txtTiltStart;
    private DevExpress.XtraEditors.TextEdit txtTiltEnd;
    private DevExpress.XtraEditors.TextEdit txtTiltIncrement;
    private DevExpress.XtraEditors.TextEdit txtAzimuthStart;
    private DevExpress.XtraEditors.TextEdit txtAzimuthEnd;
    private DevExpress.XtraEditors.TextEdit txtAzimuthIncrement;
    private Label label3;
    private Label label4;
    private Label label5;
    private ErrorProvider errorProvider1;
    private Label label7;
    private Label label6;
    private Label lblOptimalTilt;
    private Label label9;
    private Label lblOptimalAzimuth;
    private Label lblTiltSteps;
    private Label lblAzimuthSteps;
    private Label label8;
    private Label lblTotalSteps;
    private Label label10;
    private GroupBox groupBox2;
    private GroupBox groupBox1;
    private ProgressBar progressBar1;
    private DevExpress.XtraEditors.SimpleButton btnStop;
    private TableLayoutPanel tableLayoutPanel1;
    private TableLayoutPanel tableLayoutPanel2;

    /// <summary>
    /// Runs the timing pass while a processing form is shown. The form is closed in the finally
    /// block, so it also closes if the timing throws.
    /// </summary>
    public OptimalAzimuthTiltTool(RoofDesign roofDesign, RoofImage roofImage)
    {
      InitializeComponent();
      Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);

      // ***************************************

      _roofDesign = roofDesign;

      _roofImage = roofImage;

      // ***************************************

      btnStop.Enabled = false;

      ProcessingForm processingForm = new ProcessingForm(TextMessages.EstimatingComputerSpeed);

      // ***************************************

      processingForm.Show();

      try
      {
        DetermineOneYearCalculationTime();
      }
      finally
      {
        processingForm.Close();
      }
    }

    /// <summary>
    /// Restores the saved window position and seeds both ranges with the design's current azimuth
    /// and tilt. Start equals end with an increment of 1, so the initial grid has a single point.
    /// </summary>
    private void OptimalAzimuthTiltTool_Load(object sender, EventArgs e)
    {
      Location = UserConfiguration.GetSingleton().OptimalToolFormLocation;

      // ***************************************

      progressBar1.Visible = false;

      // ***************************************

      txtAzimuthStart.Text = _roofDesign.AnalysisSettings.Azimuth.ToString(CultureInfo.CurrentCulture);
      txtAzimuthEnd.Text = txtAzimuthStart.Text;
      txtAzimuthIncrement.Text = 1.0.ToString("n1", CultureInfo.CurrentCulture);

      // ***************************************

      txtTiltStart.Text = _roofDesign.AnalysisSettings.Tilt.ToString(CultureInfo.CurrentCulture);
      txtTiltEnd.Text = txtTiltStart.Text;
      txtTiltIncrement.Text = 1.0.ToString("n1", CultureInfo.CurrentCulture);

      // ***************************************

      lblOptimalAzimuth.Text = "";
      lblOptimalTilt.Text = "";

      // ***************************************

      lblAzimuthSteps.Text = 1.ToString(CultureInfo.CurrentCulture);
      lblTiltSteps.Text = 1.ToString(CultureInfo.CurrentCulture);
      lblTotalSteps.Text = 1.ToString(CultureInfo.CurrentCulture);

      // ***************************************

      UpdateEstimatedTime();
    }

    /// <summary>
    /// Evaluates every grid point and keeps the first one with strictly higher energy, so ties go
    /// to the earlier point. If every energy is 0 or less, the start angles are reported.
    /// </summary>
    private void btnCalcuate_Click(object sender, EventArgs e)
    {
      // ********************************************

      RoofReport report = (RoofReport)_roofDesign.Report;

      // With no weather data the search does nothing, and the buttons are left as they were.
      WdfFile wdfFile = report.WeatherData(report);
      if (wdfFile == null)
        return;

      // ********************************************

      double systemSizeKw = (_roofDesign.BaseEquipment.PanelTemplate.STCRating / 1000) * _roofDesign.BaseEquipment.GetModuleCount();
      double systemDerate = _roofDesign.DerateSettings.SystemDerate;

      TiltMode tiltMode = _roofDesign.AnalysisSettings.TiltMode;

      double maxEnergy = 0;

      _optimalAzimuth = _azimuthStart;
      _optimalTilt = _tiltStart;

      int stepNumber = 0;

      // ********************************************

      double azimuth = _azimuthStart;

      _stopCalculation = false;

      // ********************************************

      btnCalcuate.Enabled = false;
      btnStop.Enabled = true;

      // ********************************************

      progressBar1.Visible = true;
      progressBar1.Maximum = _totalSteps;
      progressBar1.Step = 1;
      progressBar1.Style = ProgressBarStyle.Continuous;

      try
      {
        // Azimuth runs for the _azimuthSteps count computed by UpdateEstimatedTime. Tilt runs
        // until it passes _tiltEnd, so its count can differ from the estimate. For example, tilt
        // 0–10 by 5 is estimated at (int)(11/5)=2 steps but runs 0, 5 and 10.
        for (int azimuthIndex = 0; azimuthIndex < _azimuthSteps; azimuthIndex++)
        {
          double tilt = _tiltStart;

          while (tilt <= _tiltEnd)
          {
            double energy = CalculateYearlyRadiation(wdfFile, systemSizeKw, systemDerate, tiltMode, tilt, azimuth, _roofDesign.BaseEquipment.ModuleType);

            // Clamped because the actual number of evaluations can exceed _totalSteps, as in the
            // tilt example above.
            progressBar1.Value = Math.Min(++stepNumber, progressBar1.Maximum);

            // Stop returns before the result labels are written, so a cancelled run shows no
            // result. The finally block still restores the buttons.
            if (_stopCalculation)
              return;

            // The loop runs on the UI thread, so pumping messages here is what lets a Stop click
            // and progress repaint get through. A click is only seen at the next check.
            Application.DoEvents();

            if (energy > maxEnergy)
            {
              maxEnergy = energy;
              _optimalAzimuth = azimuth;
              _optimalTilt = tilt;
            }

            tilt += _tiltInc;
          }

          // Azimuth wraps past 360. For example, start 350 and increment 5 over 4 steps gives 350,
          // 355, 0 and 5.
          azimuth += _azimuthInc;
          if (azimuth >= 360.0)
            azimuth -= 360;
        }

        lblOptimalAzimuth.Text = _optimalAzimuth.ToString(CultureInfo.CurrentCulture);
        lblOptimalTilt.Text = _optimalTilt.ToString(CultureInfo.CurrentCulture);
      }
      finally
      {
        progressBar1.Visible = false;
        btnCalcuate.Enabled = true;
        btnStop.Enabled = false;
      }
    }

    /// <summary>
    /// Times the same evaluation btnCalcuate_Click performs, at a fixed azimuth and tilts 15 to 60.
    /// </summary>
    private void DetermineOneYearCalculationTime()
    {
      // ********************************************

      double baseTilt = 10.0;
      double baseAzimuth = _roofDesign.AnalysisSettings.Azimuth;

      // ********************************************

      RoofReport report = (RoofReport)_roofDesign.Report;

      WdfFile wdfFile = report.WeatherData(report);
      if (wdfFile == null)
        return;

      // ********************************************

      double systemSizeKw = (_roofDesign.BaseEquipment.PanelTemplate.STCRating / 1000) * _roofDesign.BaseEquipment.GetModuleCount();
      double systemDerate = _roofDesign.DerateSettings.SystemDerate;

      TiltMode tiltMode = _roofDesign.AnalysisSettings.TiltMode;

      // ********************************************
      // Perform one set of calculation just to warm up.

      CalculateYearlyRadiation(wdfFile, systemSizeKw, systemDerate, tiltMode, baseTilt, baseAzimuth, _roofDesign.BaseEquipment.ModuleType);

      Application.DoEvents();

      // ********************************************

      DateTime time1 = DateTime.Now;

      for (int index = 0; index < 10; ++index)
      {
        baseTilt += 5;

        CalculateYearlyRadiation(wdfFile, systemSizeKw, systemDerate, tiltMode, baseTilt, baseAzimuth, _roofDesign.BaseEquipment.ModuleType);

        Application.DoEvents();
      }

      TimeSpan runTime = DateTime.Now - time1;

      // Ten timed runs, so dividing by 10 gives milliseconds per evaluation.
      _oneYearTime = runTime.TotalMilliseconds / 10;
    }

    /// <summary>
    /// Gets hourly PVWatts results for one orientation, maps them month by month onto the roof
    /// image's hour records, and sums those records' UnshadedSolarRadiation into one yearly figure.
    /// </summary>
    private double CalculateYearlyRadiation(WdfFile wdfFile, double dcRate, double derate, TiltMode tiltMode, double angle, double azimuth, ModuleType moduleType)
    {
      double[][] sunAltitudes;

      PVWattsResultHourly[][] pvYearData = PVWattsCalculator.CalculateHourly(  wdfFile, 
                                                                              dcRate, 
                                                                              derate,
                                                                              tiltMode, 
                                                                              angle, 
                                                                              azimuth,
                                                                              moduleType,
                                                                              out sunAltitudes);
      double radiationTotal = 0;

      for (Month activeMonth = Month.January; activeMonth <= Month.December; activeMonth++)
      {
        // Builds a new list per month from the roof image's hour records before ProcessSolarData
        // writes PVWatts values into the records.
        List<HourlyData> hourlyDataList = new List<HourlyData>(_roofImage.MonthDataCollection[(int)activeMonth].HourData);
        MonthData monthData = ProcessSolarData(activeMonth, hourlyDataList, pvYearData[(int)activeMonth]);

        radiationTotal += GetMonthDataValue(monthData.HourData);
      }

      return radiationTotal;
    }

    /// <summary>
    /// Plain sum of UnshadedSolarRadiation over the month's hour records. An empty array gives 0.
    /// </summary>
    private static double GetMonthDataValue(HourlyData[] hourlyDataList)
    {
      double radiationMonth = 0;

      foreach (HourlyData hourlyData in hourlyDataList)
        radiationMonth += hourlyData.UnshadedSolarRadiation;

      return radiationMonth;
    }

    /// <summary>
    /// For each hour record, looks up the PVWatts result by that record's sample hour and copies
    /// the AC energy and radiation values onto the record. The records are then returned as the
    /// month's HourData.
    /// </summary>
    private static MonthData ProcessSolarData(Month month, List<HourlyData> obstructionData, PVWattsResultHourly[] monthPVData)
    {
      MonthData monthData = new BrinoTra.Types.Serialization.MonthData();

      monthData.Month = month;

      foreach (HourlyData hourlyData in obstructionData)
      {
        SampleHour sampleHour = hourlyData.UnobstructedPercentAtHour.SampleHour;

        PVWattsResultHourly pvWattsResultHourly = monthPVData[sampleHour.Hour];

        hourlyData.ACEnergy = pvWattsResultHourly.ACEnergy;
        hourlyData.SolarRadiation = pvWattsResultHourly.SolarRadiation;
        hourlyData.DiffuseACEnergy = pvWattsResultHourly.DiffuseACEnergy;
        hourlyData.DiffuseSolarRadiation = pvWattsResultHourly.DiffuseSolarRadiation;
      }

      monthData.HourData = obstructionData.ToArray();

      return monthData;
    }

    /// <summary>
    /// The six TextChanged handlers below refresh the estimate only when their own box parses and
    /// is within range. Azimuth is limited to 0–359.99999, tilt to 0–90, and increments to a
    /// minimum of 0.01.
    /// </summary>
    private void txtAzimuthStart_TextChanged(object sender, EventArgs e)
    {
      double value;
      if (verifyComponent(txtAzimuthStart, 0, 359.99999, out value))
        UpdateEstimatedTime();
    }

    private void txtAzimuthEnd_TextChanged(object sender, EventArgs e)
    {
      double value;
      if (verifyComponent(txtAzimuthEnd, 0, 359.99999, out value))
        UpdateEstimatedTime();
    }

    private void txtAzimuthIncrement_TextChanged(object sender, EventArgs e)
    {
      double value;
      if (verifyComponent(txtAzimuthIncrement, 0.01, 1000, out value))
        UpdateEstimatedTime();
    }

    private void txtTiltStart_TextChanged(object sender, EventArgs e)
    {
      double value;
      if (verifyComponent(txtTiltStart, 0, 90, out value))
        UpdateEstimatedTime();
    }

    private void txtTiltEnd_TextChanged(object sender, EventArgs e)
    {
      double value;
      if (verifyComponent(txtTiltEnd, 0, 90, out value))
        UpdateEstimatedTime();
    }

    private void txtTiltIncrement_TextChanged(object sender, EventArgs e)
    {
      double value;
      if (verifyComponent(txtTiltIncrement, 0.01, 90, out value))
        UpdateEstimatedTime();
    }

    /// <summary>
    /// Returns true only for a number within [low, high], and sets an error tip on the box
    /// otherwise. Clear removes the tips on every box, so only the most recently checked box can
    /// show one.
    /// </summary>
    private bool verifyComponent(DevExpress.XtraEditors.TextEdit tb, double low, double high, out double value)
    {
      value = 0;

      errorProvider1.Clear();

      try
      {
        value = double.Parse(tb.Text, CultureInfo.CurrentCulture);

        if ((value >= low) && (value <= high))
          return true;

        string format = String.Format(CultureInfo.CurrentCulture, TextMessages.ValidValuesRangeFrom2Par, low.ToString("0.##", CultureInfo.CurrentCulture), high.ToString("0.##", CultureInfo.CurrentCulture));
        errorProvider1.SetError(tb, format);


      }
      catch (FormatException)
      {
        errorProvider1.SetError(tb, TextMessages.MustContainANumericValue);
      }

      return false;
    }

    /// <summary>
    /// Parses all six boxes into the range fields, stopping at the first failure with the estimate
    /// left as NA. It then derives the step counts, the total, and a time text such as "1 hr 2 min
    /// 5 sec" for 3725 seconds.
    /// </summary>
    private void UpdateEstimatedTime()
    {
      lblEstimatedTime.Text = TextMessages.NA;

      if (!double.TryParse(txtAzimuthStart.Text, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out _azimuthStart))
        return;

      if (!double.TryParse(txtAzimuthEnd.Text, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out _azimuthEnd))
        return;

      if (!double.TryParse(txtAzimuthIncrement.Text, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out _azimuthInc))
        return;

      if (!double.TryParse(txtTiltStart.Text, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out _tiltStart))
        return;

      if (!double.TryParse(txtTiltEnd.Text, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out _tiltEnd))
        return;

      if (!double.TryParse(txtTiltIncrement.Text, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out _tiltInc))
        return;

      // ***************************************

      double azimuthRange = _azimuthEnd - _azimuthStart + 1;
      double tiltRange = _tiltEnd - _tiltStart + 1;

      if (azimuthRange < 0) azimuthRange += 360;

      if (tiltRange < 0)
      {
        errorProvider1.SetError(txtTiltStart, TextMessages.StartMustBeLessThanEnd);
        return;
      }

      // ***************************************

      _azimuthSteps = (Math.Abs(_azimuthInc - 0.0) < 0.00001) ? 1 : (int)(azimuthRange / _azimuthInc);
      int tiltSteps = (Math.Abs(_tiltInc - 0.0) < 0.00001) ? 1 : (int)(tiltRange / _tiltInc);

      if (_azimuthSteps == 0)
        _azimuthSteps = 1;

      if (tiltSteps == 0)
        tiltSteps = 1;

      // ***************************************

      _totalSteps = _azimuthSteps * tiltSteps;
      if (_totalSteps == 0)
        _totalSteps = 1;
      
      // For example, 250 ms per evaluation × 40 steps = 10000 ms, shown as 10 sec.
      double totalTime = _oneYearTime * _totalSteps;

      // ***************************************

      lblOptimalAzimuth.Text = "";
      lblOptimalTilt.Text = "";

      lblAzimuthSteps.Text = _azimuthSteps.ToString(CultureInfo.CurrentCulture);
      lblTiltSteps.Text = tiltSteps.ToString(CultureInfo.CurrentCulture);
      lblTotalSteps.Text = _totalSteps.ToString(CultureInfo.CurrentCulture);

      int hours = 0;
      int minutes = 0;
      int seconds = (int)(totalTime / 1000);

      // Any estimate under one second, including the 0 produced when no timing was measured, is
      // shown as 1 sec.
      if (seconds == 0)
        seconds = 1;

      if (seconds >= 60)
      {
        minutes = seconds / 60;
        seconds -= (60 * minutes);
      }

      if (minutes >= 60)
      {
        hours = minutes / 60;
        minutes -= (60 * hours);
      }

      StringBuilder builder = new StringBuilder();

      if (hours > 0)
        builder.Append(hours.ToString(CultureInfo.CurrentCulture)
          + " " + TextMessages.HrLC + " ");

      if (minutes > 0)
        builder.Append(minutes.ToString(CultureInfo.CurrentCulture)
          + " " + TextMessages.MinLC + " ");

      if (seconds > 0)
        builder.Append(seconds.ToString(CultureInfo.CurrentCulture)
          + " " + TextMessages.SecLC + " ");

      lblEstimatedTime.Text = builder.ToString();

    }

    /// <summary>
    /// Saves the window position so the Load handler can restore it next time.
    /// </summary>
    private void OptimalAzimuthTiltTool_FormClosing(object sender, FormClosingEventArgs e)
    {
      UserConfiguration.GetSingleton().OptimalToolFormLocation = Location;
      UserConfiguration.GetSingleton().Save();
    }

    private void btnStop_Click(object sender, EventArgs e)
    {
      _stopCalculation = true;
    }

    /// <summary>
    /// Disposes designer-created components before the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the controls, applies their text and layout from the form's resources, and wires the
    /// click, TextChanged, Load and FormClosing handlers.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(OptimalAzimuthTiltTool));
      btnCalcuate = new DevExpress.XtraEditors.SimpleButton();
      label1 = new Label();
      label2 = new Label();
      lblEstimatedTime = new Label();
      txtTiltStart = new DevExpress.XtraEditors.TextEdit();
      txtTiltEnd = new DevExpress.XtraEditors.TextEdit();
      txtTiltIncrement = new DevExpress.XtraEditors.TextEdit();
      txtAzimuthStart = new DevExpress.XtraEditors.TextEdit();
      txtAzimuthEnd = new DevExpress.XtraEditors.TextEdit();
      txtAzimuthIncrement = new DevExpress.XtraEditors.TextEdit();
      label3 = new Label();
      label4 = new Label();
      label5 = new Label();
      errorProvider1 = new ErrorProvider();
      label6 = new Label();
      label7 = new Label();
      lblOptimalAzimuth = new Label();
      label9 = new Label();
      lblOptimalTilt = new Label();
      label8 = new Label();
      lblAzimuthSteps = new Label();
      lblTiltSteps = new Label();
      label10 = new Label();
      lblTotalSteps = new Label();
      groupBox1 = new GroupBox();
      tableLayoutPanel1 = new TableLayoutPanel();
      groupBox2 = new GroupBox();
      tableLayoutPanel2 = new TableLayoutPanel();
      progressBar1 = new ProgressBar();
      btnStop = new DevExpress.XtraEditors.SimpleButton();
      ((ISupportInitialize)txtTiltStart.Properties).BeginInit();
      ((ISupportInitialize)txtTiltEnd.Properties).BeginInit();
      ((ISupportInitialize)txtTiltIncrement.Properties).BeginInit();
      ((ISupportInitialize)txtAzimuthStart.Properties).BeginInit();
      ((ISupportInitialize)txtAzimuthEnd.Properties).BeginInit();
      ((ISupportInitialize)txtAzimuthIncrement.Properties).BeginInit();
      ((ISupportInitialize)errorProvider1).BeginInit();
      groupBox1.SuspendLayout();
      tableLayoutPanel1.SuspendLayout();
      groupBox2.SuspendLayout();
      tableLayoutPanel2.SuspendLayout();
      SuspendLayout();

      // btnCalcuate
      resources.ApplyResources(btnCalcuate, "btnCalcuate");
      btnCalcuate.Name = "btnCalcuate";
      btnCalcuate.Click += btnCalcuate_Click;

      // label1
      resources.ApplyResources(label1, "label1");
      label1.Name = "label1";

      // label2
      resources.ApplyResources(label2, "label2");
      label2.MinimumSize = new Size(60, 0);
      label2.Name = "label2";

      // lblEstimatedTime
      resources.ApplyResources(lblEstimatedTime, "lblEstimatedTime");
      lblEstimatedTime.Name = "lblEstimatedTime";

      // txtTiltStart
      resources.ApplyResources(txtTiltStart, "txtTiltStart");
      txtTiltStart.Name = "txtTiltStart";
      txtTiltStart.TextChanged += txtTiltStart_TextChanged;

      // txtTiltEnd
      resources.ApplyResources(txtTiltEnd, "txtTiltEnd");
      txtTiltEnd.Name = "txtTiltEnd";
      txtTiltEnd.TextChanged += txtTiltEnd_TextChanged;

      // txtTiltIncrement
      resources.ApplyResources(txtTiltIncrement, "txtTiltIncrement");
      txtTiltIncrement.Name = "txtTiltIncrement";
      txtTiltIncrement.TextChanged += txtTiltIncrement_TextChanged;

      // txtAzimuthStart
      resources.ApplyResources(txtAzimuthStart, "txtAzimuthStart");
      txtAzimuthStart.Name = "txtAzimuthStart";
      txtAzimuthStart.TextChanged += txtAzimuthStart_TextChanged;

      // txtAzimuthEnd
      resources.ApplyResources(txtAzimuthEnd, "txtAzimuthEnd");
      txtAzimuthEnd.Name = "txtAzimuthEnd";
      txtAzimuthEnd.TextChanged += txtAzimuthEnd_TextChanged;

      // txtAzimuthIncrement
      resources.ApplyResources(txtAzimuthIncrement, "txtAzimuthIncrement");
      txtAzimuthIncrement.Name = "txtAzimuthIncrement";
      txtAzimuthIncrement.TextChanged += txtAzimuthIncrement_TextChanged;

      // label3
      resources.ApplyResources(label3, "label3");
      label3.Name = "label3";

      // label4
      resources.ApplyResources(label4, "label4");
      label4.Name = "label4";

      // label5
      resources.ApplyResources(label5, "label5");
      label5.Name = "label5";

      // errorProvider1
      errorProvider1.ContainerControl = this;

      // label6
      resources.ApplyResources(label6, "label6");
      label6.Name = "label6";

      // label7
      resources.ApplyResources(label7, "label7");
      label7.Name = "label7";

      // lblOptimalAzimuth
      resources.ApplyResources(lblOptimalAzimuth, "lblOptimalAzimuth");
      lblOptimalAzimuth.Name = "lblOptimalAzimuth";

      // label9
      resources.ApplyResources(label9, "label9");
      label9.Name = "label9";

      // lblOptimalTilt
      resources.ApplyResources(lblOptimalTilt, "lblOptimalTilt");
      lblOptimalTilt.Name = "lblOptimalTilt";

      // label8
      resources.ApplyResources(label8, "label8");
      label8.Name = "label8";

      // lblAzimuthSteps
      resources.ApplyResources(lblAzimuthSteps, "lblAzimuthSteps");
      lblAzimuthSteps.Name = "lblAzimuthSteps";

      // lblTiltSteps
      resources.ApplyResources(lblTiltSteps, "lblTiltSteps");
      lblTiltSteps.Name = "lblTiltSteps";

      // label10
      resources.ApplyResources(label10, "label10");
      label10.Name = "label10";

      // lblTotalSteps
      resources.ApplyResources(lblTotalSteps, "lblTotalSteps");
      lblTotalSteps.Name = "lblTotalSteps";

      // groupBox1
      groupBox1.Controls.Add(tableLayoutPanel1);
      resources.ApplyResources(groupBox1, "groupBox1");
      groupBox1.Name = "groupBox1";
      groupBox1.TabStop = false;

      // tableLayoutPanel1
      resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
      tableLayoutPanel1.Controls.Add(lblEstimatedTime, 1, 1);
      tableLayoutPanel1.Controls.Add(lblTotalSteps, 1, 0);
      tableLayoutPanel1.Controls.Add(label7, 0, 1);
      tableLayoutPanel1.Controls.Add(label10, 0, 0);
      tableLayoutPanel1.Name = "tableLayoutPanel1";

      // groupBox2
      groupBox2.Controls.Add(tableLayoutPanel2);
      resources.ApplyResources(groupBox2, "groupBox2");
      groupBox2.Name = "groupBox2";
      groupBox2.TabStop = false;

      // tableLayoutPanel2
      resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
      tableLayoutPanel2.Controls.Add(lblOptimalTilt, 1, 1);
      tableLayoutPanel2.Controls.Add(lblOptimalAzimuth, 1, 0);
      tableLayoutPanel2.Controls.Add(label6, 0, 0);
      tableLayoutPanel2.Controls.Add(label9, 0, 1);
      tableLayoutPanel2.Name = "tableLayoutPanel2";

      // progressBar1
      resources.ApplyResources(progressBar1, "progressBar1");
      progressBar1.Name = "progressBar1";
      progressBar1.Value = 100;

      // btnStop
      resources.ApplyResources(btnStop, "btnStop");
      btnStop.Name = "btnStop";
      btnStop.Click += btnStop_Click;

      // OptimalAzimuthTiltTool
      AcceptButton = btnCalcuate;
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(btnStop);
      Controls.Add(progressBar1);
      Controls.Add(groupBox2);
      Controls.Add(groupBox1);
      Controls.Add(lblTiltSteps);
      Controls.Add(lblAzimuthSteps);
      Controls.Add(label8);
      Controls.Add(label5);
      Controls.Add(label4);
      Controls.Add(label3);
      Controls.Add(txtAzimuthIncrement);
      Controls.Add(txtAzimuthEnd);
      Controls.Add(txtAzimuthStart);
      Controls.Add(txtTiltIncrement);
      Controls.Add(txtTiltEnd);
      Controls.Add(txtTiltStart);
      Controls.Add(label2);
      Controls.Add(label1);
      Controls.Add(btnCalcuate);
      FormBorderStyle = FormBorderStyle.Fixed3D;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "OptimalAzimuthTiltTool";
      FormClosing += OptimalAzimuthTiltTool_FormClosing;
      Load += OptimalAzimuthTiltTool_Load;
      ((ISupportInitialize)txtTiltStart.Properties).EndInit();
      ((ISupportInitialize)txtTiltEnd.Properties).EndInit();
      ((ISupportInitialize)txtTiltIncrement.Properties).EndInit();
      ((ISupportInitialize)txtAzimuthStart.Properties).EndInit();
      ((ISupportInitialize)txtAzimuthEnd.Properties).EndInit();
      ((ISupportInitialize)txtAzimuthIncrement.Properties).EndInit();
      ((ISupportInitialize)errorProvider1).EndInit();
      groupBox1.ResumeLayout(false);
      tableLayoutPanel1.ResumeLayout(false);
      tableLayoutPanel1.PerformLayout();
      groupBox2.ResumeLayout(false);
      tableLayoutPanel2.ResumeLayout(false);
      tableLayoutPanel2.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }

  }
}
