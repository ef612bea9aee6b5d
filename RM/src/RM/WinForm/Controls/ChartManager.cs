/*
 * Draws monthly AC energy for up to a configured number of designs as bar series, with an optional
 * usage-history series, and can export a copy of the chart as an image. Each design index keeps
 * three parallel lists (twelve monthly points, an annual total and a name), and they line up with
 * the design series in chartControl1. The comparison series, when present, sits after all design
 * series. AddDesign, DeleteDesign and the usage setter recolour every series by its position, so
 * colours follow order rather than identity. Setting CombineDesignOutput rebuilds all design
 * series as stacked or side-by-side bars.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using RM.Presentation;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.Resources;

namespace RM.WinForm.Controls
{
    public class ChartManager : DevExpress.XtraEditors.XtraUserControl
    {
        #region Members

        // data collections
        private List<List<EnergyProduction>> _monthlyAc;
        /// <summary>
        /// Annual total per design, filled by Update as the sum of its twelve monthly values and
        /// shown in the legend label.
        /// </summary>
        private List<Double> _annualAC;
        /// <summary>
        /// Design names at the same indices as _monthlyAc, used only to build legend labels.
        /// </summary>
        private List<String> _designName;
        /// <summary>
        /// Twelve usage points, or null when there is no comparison series; ComparisonCount is
        /// derived from this.
        /// </summary>
        private List<EnergyProduction> _comparisonAC;
        /// <summary>
        /// Bar draws designs side by side; StackedBar is used when CombineDesignOutput is true.
        /// </summary>
        private DevExpress.XtraCharts.ViewType _viewType;
        private const FillMode _fillMode = FillMode.Solid;

        /// <summary>
        /// Picked by series position with wrap-around, so the twelfth series (position 11) gets
        /// index 11 % 10 = 1, ForestGreen.
        /// </summary>
        private static readonly Color[] ChartColors = { Color.DodgerBlue, Color.ForestGreen, Color.Gold, Color.YellowGreen, Color.Brown, Color.Crimson, Color.DarkTurquoise, Color.Navy, Color.Orange, Color.MediumSlateBlue };
        #endregion

        private IContainer components = null;

        public ChartManager()
        {
            InitializeComponent();
        }

        // designed especially for creating image for printing and email
        private ChartControl CloneChartControlAtTargetSize(Size graphSize)
        {
            // Builds a detached chart with the same axis and legend setup as chartControl1 at the
            // requested size, then adds new series bound to the same data lists, leaving the
            // on-screen chart untouched.
            XYDiagram newXyDiagram = new XYDiagram();
            ChartControl newChartControl = new ChartControl();
            ((System.ComponentModel.ISupportInitialize)(newChartControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(newXyDiagram)).BeginInit();
            newChartControl.SuspendLayout();
            // 
            // newXyDiagram
            // 
            newXyDiagram.AxisX.Range.ScrollingRange.SideMarginsEnabled = true;
            newXyDiagram.AxisX.Range.SideMarginsEnabled = true;
            newXyDiagram.AxisX.VisibleInPanesSerializable = "-1";
            newXyDiagram.AxisY.Range.ScrollingRange.SideMarginsEnabled = true;
            newXyDiagram.AxisY.Range.SideMarginsEnabled = true;
            newXyDiagram.AxisY.Title.Text = TextMessages.ACEnergykWh;
            newXyDiagram.AxisY.Title.Visible = true;
            newXyDiagram.AxisY.VisibleInPanesSerializable = "-1";
            newChartControl.Diagram = newXyDiagram;
            newChartControl.Legend.AlignmentHorizontal = LegendAlignmentHorizontal.Left;
            newChartControl.Legend.AlignmentVertical = LegendAlignmentVertical.BottomOutside;
            newChartControl.Legend.Antialiasing = true;
            newChartControl.Legend.Direction = LegendDirection.LeftToRight;
            newChartControl.Legend.EquallySpacedItems = false;
            // 
            // newChartControl
            // 
            newChartControl.BorderOptions.Visible = false;
            newChartControl.Name = "chartControl";
            newChartControl.Size = graphSize;
            newChartControl.TabIndex = 0;
            ((System.ComponentModel.ISupportInitialize)(newXyDiagram)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(newChartControl)).EndInit();

            // Design count comes from the live chart's series minus the comparison, and each new
            // series is bound to the same _monthlyAc list instance as the live one.
            for (int i = 0; i < chartControl1.Series.Count - ComparisonCount; i++)
			{
			    Series newSeries = InitSeries(i, _viewType);
                newSeries.Name = BuildSeriesLabel(i);
                newSeries.DataSource = _monthlyAc[i];
                newChartControl.Series.Add(newSeries);
			}
            if (ComparisonCount > 0)
            {
                // The live series count includes the live comparison series, so this index is past
                // the design lists and BuildSeriesLabel gives the usage label; with 2 designs it
                // is 3, coloured Brown.
                int comparisonIndex = chartControl1.Series.Count;
                Series usageSeries = InitSeries(comparisonIndex, _viewType);
                usageSeries.Name = BuildSeriesLabel(comparisonIndex);
                usageSeries.DataSource = _comparisonAC;
                newChartControl.Series.Add(usageSeries);
            }
            
            newChartControl.ResumeLayout();
            return newChartControl;
        }
        public Image BarChartImage
        {
            get 
            { 
                // The stream is left open because a GDI+ image loaded with Image.FromStream needs
                // its stream for as long as the image lives.
                var memStrm = new MemoryStream();

                ChartControl chart = CloneChartControlAtTargetSize(new Size(1000, 1000));

                chart.ExportToImage(memStrm, ImageFormat.Jpeg);

                // Export leaves the position at the end, so the stream is rewound before it is
                // decoded.
                memStrm.Seek(0, SeekOrigin.Begin);
                var img = Image.FromStream(memStrm);
                return img;
            }
        }

        public Boolean CombineDesignOutput
        {
            get { return _viewType != DevExpress.XtraCharts.ViewType.Bar; }
            set
            {
                // Nothing is rebuilt when the requested mode matches the current one.
                if (value == (_viewType != DevExpress.XtraCharts.ViewType.Bar))
                    return;

                _viewType = value ? 
                    DevExpress.XtraCharts.ViewType.StackedBar : DevExpress.XtraCharts.ViewType.Bar;

                // Counted before the removal loop below, which empties the series list.
                int designCount = chartControl1.Series.Count - ComparisonCount;
                if (designCount > 0)
                {
                    // Every series, the comparison included, is recreated because InitSeries fixes
                    // each series' view type when it is constructed.
                    while (chartControl1.Series.Count > 0)
                    {
                        Series series = chartControl1.Series[0];
                        chartControl1.Series.Remove(series);
                        series.Dispose();
                    }

                    for (int i = 0; i < designCount; i++)
                    {
                        Series series = InitSeries(i, _viewType);
                        series.Name = BuildSeriesLabel(i);
                        series.DataSource = _monthlyAc[i];
                        chartControl1.Series.Add(series);
                    }

                    // The comparison series is put back only in side-by-side mode.
                    if (_viewType == DevExpress.XtraCharts.ViewType.Bar && ComparisonCount > 0)
                        AddComparisonSeries();
                    RefreshColors();
                    chartControl1.RefreshData();
                }
            }
        }

        /// <summary>
        /// Empties the chart, including the two designer placeholder series, and starts empty
        /// design lists; AddDesign calls this lazily while the lists are null.
        /// </summary>
        private void InitializeDataStructures()
        {
            // remove all the children created from import of previous report
            while (chartControl1.Series.Count > 0)
            {
                Series series = chartControl1.Series[0];
                chartControl1.Series.Remove(series);
                series.Dispose();
            }
            _monthlyAc = new List<List<EnergyProduction>>();
            _annualAC = new List<Double>();
            _designName = new List<String>();
            _comparisonAC = null;
        }

        /// <summary>
        /// With the lists set to null, Update and SetDesignName do nothing until AddDesign
        /// recreates them.
        /// </summary>
        public void Clear()
        {
            // restore all backing data structures to default state
            _monthlyAc = null;
            _annualAC = null;
            _designName = null;
            _comparisonAC = null;

            // whack all previously imported or locally created series used to represent designs
            while (chartControl1.Series.Count > 0)
            {
                Series series = chartControl1.Series[0];
                chartControl1.Series.Remove(series);
                series.Dispose();
            }
            // assure full refresh
            chartControl1.RefreshData();
        }

        /// <summary>
        /// Ignored when no design lists exist or the index is outside them.
        /// </summary>
        public void Update(Int32 designIndex, Double[] monthlyEnergy)
        {
            if (_monthlyAc == null || designIndex < 0 || designIndex >= _monthlyAc.Count)
                return;

            // The total is zeroed before the length check, so an array that isn't twelve long
            // leaves the total at 0 while the old monthly points stay.
            _annualAC[designIndex] = 0.0;

            // Twelve values of 100 give an annual total of 1200, shown in the legend as "1,200"
            // under an en-US culture.
            if (monthlyEnergy.Length == 12)
            {
                // note that chart's data based on energy, not power
                for (int month = 0; month < 12; month++)
                {
                    _monthlyAc[designIndex][month].Energy = monthlyEnergy[month];
                    _annualAC[designIndex] += monthlyEnergy[month];
                }
                // The label embeds the annual total, so it is rebuilt after the sum changes.
                chartControl1.Series[designIndex].Name = BuildSeriesLabel(designIndex);
                // assure full refresh
                chartControl1.RefreshData();
            }
        }
        /// <summary>
        /// 1 when usage data is set, otherwise 0; subtracting it from the series count gives the
        /// number of design series.
        /// </summary>
        private Int32 ComparisonCount
        {
            get
            { return _comparisonAC == null ? 0 : 1; }
        }
        public Double[] HistoricalUsage
        {
            // ReSharper disable UnusedMember.Global
            set
            // ReSharper restore UnusedMember.Global
            {
                // Null, a length other than twelve, or all near-zero values mean no usage data, so
                // any comparison series is dropped.
                if (value == null || value.Length != 12 || AllValuesAreZero(value))
                {
                    if (_comparisonAC != null)
                        RemoveComparisonSeries();
                    RefreshColors();
                    chartControl1.RefreshData();
                    _comparisonAC = null;
                    return;
                }
                
                // Does nothing when no series sits past the designs, so this is fine when there
                // was no comparison.
                RemoveComparisonSeries();
                _comparisonAC = InitHistoricalUsage(value);
                AddComparisonSeries();
                RefreshColors();
                chartControl1.RefreshData();
            }
        }

        private static Boolean AllValuesAreZero(IEnumerable<Double> doubles)
        {
            // Tolerance of 1e-5: 0.000005 counts as zero, 0.0001 does not.
            return doubles.All(d => Math.Abs(d) < 0.00001);
        }

        private static List<EnergyProduction>  InitHistoricalUsage(Double[] usageData)
        {
            // Gets a fresh twelve-month list on each call; the setter has already ensured the
            // length is twelve.
            List<EnergyProduction> theData = InitEnergyProductions;
            for (int i = 0; i < usageData.Length; i++)
                theData[i].Energy = usageData[i];

            return theData;
        }

        private void AddComparisonSeries()
        {
            // Appended last, so its index is past the design lists, which selects the usage label
            // and the next colour.
            int comparisonIndex = chartControl1.Series.Count;
            Series theSeries = InitSeries(comparisonIndex, _viewType);
            theSeries.Name = BuildSeriesLabel(comparisonIndex);
            chartControl1.Series.Add(theSeries);
            theSeries.DataSource = _comparisonAC;
        }

        private void RemoveComparisonSeries()
        {
            // With 2 designs plus usage there are 3 series, and index 2 ≥ 2 removes the last one;
            // with 2 designs alone, index 1 < 2 and nothing is removed.
            int comparisonIndex = chartControl1.Series.Count - 1;
            if (comparisonIndex >= _annualAC.Count)
            {
                Series series = chartControl1.Series[comparisonIndex];
                chartControl1.Series.Remove(series);
                series.Dispose();
            }
        }

        /// <summary>
        /// Rejects blank names, indices outside 0..MaxDesignCount-1, or a full chart, and returns
        /// true only when a design was added.
        /// </summary>
        public Boolean AddDesign(Int32 designIndex, String designName)
        {
            if (_monthlyAc == null)
                InitializeDataStructures();

            Boolean displayChangesMade = false;

            if (_monthlyAc != null
                && !String.IsNullOrWhiteSpace(designName) && designIndex >= 0 && designIndex < UserConfigDb.MaxDesignCount 
                && _monthlyAc.Count != UserConfigDb.MaxDesignCount)
            {
                List<EnergyProduction> theOutput = InitEnergyProductions;
                Series series = InitSeries(designIndex, _viewType);

                // The comparison is taken off first so the series count equals the design count
                // for the append-or-insert test below.
                bool comparisonPresent = ComparisonCount > 0;
                if (comparisonPresent)
                    RemoveComparisonSeries();

                // An index equal to the count appends; a smaller index inserts and shifts later
                // designs up by one.
                if (designIndex == chartControl1.Series.Count)
                {
                    _monthlyAc.Add(theOutput);
                    _annualAC.Add(0.0);
                    _designName.Add(designName);
                    chartControl1.Series.Add(series);
                }
                else
                {
                    _monthlyAc.Insert(designIndex, theOutput);
                    _annualAC.Insert(designIndex, 0.0);
                    _designName.Insert(designIndex, designName);
                    chartControl1.Series.Insert(designIndex, series);
                }

                // Bound after the list is placed at its final index.
                series.DataSource = _monthlyAc[designIndex];
                if (comparisonPresent)
                    AddComparisonSeries();
                displayChangesMade = true;
                RefreshColors();
                chartControl1.RefreshData();
            }
            return displayChangesMade;
        }

        /// <summary>
        /// Points are bound by their Month property as a category argument and by the member named
        /// by the Energy resource as the value; the cast requires a bar-type view.
        /// </summary>
        private static Series InitSeries(Int32 designIndex, DevExpress.XtraCharts.ViewType viewType)
        {
            Series series = new Series(String.Empty, viewType)
                                {
                                    ArgumentScaleType = ScaleType.Qualitative,
                                    ValueScaleType = ScaleType.Numerical,
                                    ArgumentDataMember = "Month",
                                    ValueDataMembers = {[0] = Resources.TextMessages.Energy}
                                };
            series.Label.Visible = false;
            BarSeriesView seriesView = (BarSeriesView) series.View;
            seriesView.Color = ChartColors[designIndex % ChartColors.Length];
            seriesView.FillStyle.FillMode = _fillMode;
            return series;
        }

        /// <summary>
        /// Reassigns colours by current position, so after deleting design 0 of three, the
        /// remaining two become DodgerBlue and ForestGreen.
        /// </summary>
        private void RefreshColors()
        {
            int i = 0;
            foreach (Series series in chartControl1.Series)
            {
                BarSeriesView seriesView = (BarSeriesView)series.View;
                seriesView.Color = ChartColors[i++ % ChartColors.Length];
                seriesView.FillStyle.FillMode = _fillMode;
            }
        }

        /// <summary>
        /// Builds a new list on every read, so no two designs share point objects; entry 0 is
        /// January, which Update's month index relies on.
        /// </summary>
        private static List<EnergyProduction> InitEnergyProductions => new List<EnergyProduction>()
        {
            new EnergyProduction(TextMessages.JanULC, 0.0),
            new EnergyProduction(TextMessages.FebULC, 0.0),
            new EnergyProduction(TextMessages.MarULC, 0.0),
            new EnergyProduction(TextMessages.AprULC, 0.0),
            new EnergyProduction(TextMessages.MayULC, 0.0),
            new EnergyProduction(TextMessages.JunULC, 0.0),
            new EnergyProduction(TextMessages.JulULC, 0.0),
            new EnergyProduction(TextMessages.AugULC, 0.0),
            new EnergyProduction(TextMessages.SepULC, 0.0),
            new EnergyProduction(TextMessages.OctULC, 0.0),
            new EnergyProduction(TextMessages.NovULC, 0.0),
            new EnergyProduction(TextMessages.DecULC, 0.0)
        };

        /// <summary>
        /// When set, design labels can include a windowed-access note read from the presenter's
        /// report at the same design index.
        /// </summary>
        public DesignPresenter Presenter { private get; set; }

        /// <summary>
        /// Only design indices are accepted, so the comparison series can't be deleted here; the
        /// three lists shrink in step with the series.
        /// </summary>
        public Boolean DeleteDesign(Int32 designIndex)
        {
            if (designIndex >= 0 && designIndex < chartControl1.Series.Count - ComparisonCount)
            {
                Series series = chartControl1.Series[designIndex];
                chartControl1.Series.Remove(series);
                series.Dispose();
                _monthlyAc.RemoveAt(designIndex);
                _annualAC.RemoveAt(designIndex);
                _designName.RemoveAt(designIndex);
                RefreshColors();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requires a non-empty name and an existing design series; the label is rebuilt because it
        /// combines the name with the annual total.
        /// </summary>
        public void SetDesignName(Int32 index, String designName)
        {
            if (_monthlyAc != null && index >= 0 && (index < chartControl1.Series.Count - ComparisonCount) 
                && !String.IsNullOrEmpty(designName))
            {
                Series series = chartControl1.Series[index];
                _designName[index] = designName;
                series.Name = BuildSeriesLabel(index);
                chartControl1.RefreshData();
            }
        }

        /// <summary>
        /// Indices inside the design lists give a design label; any other index gives the usage
        /// label if usage data exists, or a placeholder.
        /// </summary>
        private String BuildSeriesLabel(Int32 designIndex)
        {
            String seriesText;
            if (designIndex < _designName.Count && designIndex < _annualAC.Count)
            {
                // In combined mode the last design's label also carries the sum of all annual
                // totals, e.g. totals 1200 and 800 give "Combined = 2,000" under an en-US culture.
                if (CombineDesignOutput && designIndex == _designName.Count - 1)
                {
                    Double totalAnnual = _annualAC.Sum();
                    
                    seriesText = $@"{_designName[designIndex]} ({_annualAC[designIndex].ToString("n0", CultureInfo.CurrentCulture)} {TextMessages.Annual} {TextMessages.kWh}) - Combined = {totalAnnual.ToString("n0", CultureInfo.CurrentCulture)} {TextMessages.kWh}";
                    if (Presenter != null)
                    {
                        WindowedAccess thisWindowedAccess = Presenter.RoofReport.RoofDesigns[designIndex].WindowedAccess;
                        // A note is appended unless the access window is both a calendar year and
                        // a full day.
                        if (!(thisWindowedAccess.IsCalendarYear && thisWindowedAccess.IsFullDay))
                            seriesText += $" [{thisWindowedAccess.FullMessage()}]";

                    }
                }
                else
                {
                    seriesText = $@"{_designName[designIndex]} ({_annualAC[designIndex].ToString("n0", CultureInfo.CurrentCulture)} {TextMessages.Annual} {TextMessages.kWh})";
                    if (Presenter != null)
                    {
                        WindowedAccess thisWindowedAccess = Presenter.RoofReport.RoofDesigns[designIndex].WindowedAccess;
                        if (!(thisWindowedAccess.IsCalendarYear && thisWindowedAccess.IsFullDay))
                            seriesText += $" [{thisWindowedAccess.FullMessage()}]";

                    }
                }
            }
            else if (_comparisonAC != null)
            {
                // Sum of the twelve usage points.
                Double annualTotal = _comparisonAC.Sum(comp => comp.Energy);
                seriesText = $"Usage History ({annualTotal.ToString("n0", CultureInfo.CurrentCulture)} {TextMessages.Annual} {TextMessages.kWh})";
            }
            else
                seriesText = "[No Label Specified]";

            return seriesText;

        }

        #region Windows Form Designer generated code

        /**
		 * Required method for Designer support - do not modify
		 * the contents of this method with the code editor.
		 */

        protected override void Dispose(bool disposing)
        {
            // Disposes designer-created components, then the base control.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            XYDiagram xyDiagram1 = new XYDiagram();
            Series series1 = new Series();
            SideBySideBarSeriesLabel sideBySideBarSeriesLabel1 = new SideBySideBarSeriesLabel();
            Series series2 = new Series();
            SideBySideBarSeriesLabel sideBySideBarSeriesLabel2 = new SideBySideBarSeriesLabel();
            SideBySideBarSeriesLabel sideBySideBarSeriesLabel3 = new SideBySideBarSeriesLabel();
            this.chartControl1 = new DevExpress.XtraCharts.ChartControl();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sideBySideBarSeriesLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sideBySideBarSeriesLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sideBySideBarSeriesLabel3)).BeginInit();
            this.SuspendLayout();
            // 
            // chartControl1
            // 
            this.chartControl1.AppearanceNameSerializable = "Light";
            this.chartControl1.BorderOptions.Color = System.Drawing.Color.White;
            this.chartControl1.BorderOptions.Visible = false;
            xyDiagram1.AxisX.Range.ScrollingRange.SideMarginsEnabled = true;
            xyDiagram1.AxisX.Range.SideMarginsEnabled = true;
            xyDiagram1.AxisX.VisibleInPanesSerializable = "-1";
            xyDiagram1.AxisY.Range.ScrollingRange.SideMarginsEnabled = true;
            xyDiagram1.AxisY.Range.SideMarginsEnabled = true;
            xyDiagram1.AxisY.Title.Text = "AC Energy (kWh)";
            xyDiagram1.AxisY.Title.Visible = true;
            xyDiagram1.AxisY.VisibleInPanesSerializable = "-1";
            this.chartControl1.Diagram = xyDiagram1;
            this.chartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartControl1.Legend.AlignmentHorizontal = DevExpress.XtraCharts.LegendAlignmentHorizontal.Left;
            this.chartControl1.Legend.AlignmentVertical = DevExpress.XtraCharts.LegendAlignmentVertical.BottomOutside;
            this.chartControl1.Legend.Antialiasing = true;
            this.chartControl1.Legend.Direction = DevExpress.XtraCharts.LegendDirection.LeftToRight;
            this.chartControl1.Legend.EquallySpacedItems = false;
            this.chartControl1.Location = new System.Drawing.Point(0, 0);
            this.chartControl1.Name = "chartControl1";
            this.chartControl1.PaletteBaseColorNumber = 3;
            this.chartControl1.PaletteName = "Nature Colors";
            sideBySideBarSeriesLabel1.LineVisible = true;
            series1.Label = sideBySideBarSeriesLabel1;
            series1.Name = "Series 1";
            sideBySideBarSeriesLabel2.LineVisible = true;
            series2.Label = sideBySideBarSeriesLabel2;
            series2.Name = "Series 2";
            this.chartControl1.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
        series1,
        series2};
            sideBySideBarSeriesLabel3.LineVisible = true;
            this.chartControl1.SeriesTemplate.Label = sideBySideBarSeriesLabel3;
            this.chartControl1.Size = new System.Drawing.Size(312, 213);
            this.chartControl1.TabIndex = 0;
            // 
            // ChartManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chartControl1);
            this.Name = "ChartManager";
            this.Size = new System.Drawing.Size(312, 213);
            ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sideBySideBarSeriesLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sideBySideBarSeriesLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sideBySideBarSeriesLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Windows ChartControl Interaction
        /// <summary>
        /// The on-screen chart; its series order matches design indices, with any comparison series
        /// last.
        /// </summary>
        private ChartControl chartControl1;
        #endregion
    }
}
