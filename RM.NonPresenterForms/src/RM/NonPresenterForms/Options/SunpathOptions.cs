/*
 * A settings panel loads the sun-path year and a day number for each month from the shared
 * UserConfiguration singleton into spin editors, and writes them back when Save is called. The
 * constructor fills the twelve month editors through udArray, substituting
 * SunPathGenerator.DefaultMonthDay when nothing is stored. A stored year of 0 means no fixed year.
 * In that case the year editor is disabled and shows the current year. The same-day checkbox
 * copies January's day to the other months. The defaults button resets both the editors and the
 * stored configuration at once, without waiting for Save.
 */
using DevExpress.XtraEditors;
using BradaVik;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using System;

namespace RM.NonPresenterForms.Options
{
    public partial class SunpathOptions : XtraUserControl, IOptionsControl
    {
        public RoofReport RoofReport { get; set; }
        public Options OptionForm { get; set; }

        /// <summary>
        /// Index 0 is January through index 11 for December, matching the order of the monthDay
        /// arrays read and written in this class.
        /// </summary>
        private readonly SpinEdit[] udArray = null;
        public SunpathOptions()
        {
            InitializeComponent();
            UserConfiguration userConfig = UserConfiguration.GetSingleton();
            lblJan.Text = PluginEnumToString.Convert(Month.January);
            lblFeb.Text = PluginEnumToString.Convert(Month.February);
            lblMar.Text = PluginEnumToString.Convert(Month.March);
            lblApr.Text = PluginEnumToString.Convert(Month.April);
            lblMay.Text = PluginEnumToString.Convert(Month.May);
            lblJun.Text = PluginEnumToString.Convert(Month.June);
            lblJul.Text = PluginEnumToString.Convert(Month.July);
            lblAug.Text = PluginEnumToString.Convert(Month.August);
            lblSep.Text = PluginEnumToString.Convert(Month.September);
            lblOct.Text = PluginEnumToString.Convert(Month.October);
            lblNov.Text = PluginEnumToString.Convert(Month.November);
            lblDec.Text = PluginEnumToString.Convert(Month.December);

            udArray = new SpinEdit[12];
            udArray[0] = udJan;
            udArray[1] = udFeb;
            udArray[2] = udMar;
            udArray[3] = udApr;
            udArray[4] = udMay;
            udArray[5] = udJun;
            udArray[6] = udJul;
            udArray[7] = udAug;
            udArray[8] = udSep;
            udArray[9] = udOct;
            udArray[10] = udNov;
            udArray[11] = udDec;


            int year = userConfig.SunpathYear;
            int[] monthDay = userConfig.SunpathMonthDay;
            // When no days are stored, the defaults are used and also written back to the
            // configuration during construction.
            if (monthDay == null)
            {
                monthDay = SunPathGenerator.DefaultMonthDay;
                userConfig.SunpathMonthDay = monthDay;
            }

            // Assumes monthDay holds at least twelve entries.
            for (int i = 0; i < 12; i++)
            {
                udArray[i].Value = monthDay[i];
            }

            // Same-day mode always starts off, so every month editor is editable when the panel
            // opens.
            chkSunpathSameDay.Checked = false;

            // 0 is the stored marker for "no fixed year".
            if (year == 0)
            {
                chkSunpathYear.Checked = false;
                udSunpathYear.Value = DateTime.Now.Year;
                udSunpathYear.Enabled = false;
            }
            else
            {
                chkSunpathYear.Checked = true;
                udSunpathYear.Value = year;
                udSunpathYear.Enabled = true;
            }
        }

        public OptionsSaveStatus Save()
        {
            UserConfiguration userConfig = UserConfiguration.GetSingleton();
            // When the checkbox is unchecked, 0 is stored whatever the spin editor shows. If it is
            // checked with 2030, 2030 is stored.
            userConfig.SunpathYear = chkSunpathYear.Checked ? (int)udSunpathYear.Value : 0;
            int[] monthDay = new int[12];

            for (int i = 0; i < 12; i++)
            {
                monthDay[i] = (int)udArray[i].Value;
            }

            userConfig.SunpathMonthDay = monthDay;
            // This panel never asks for a restart.
            return OptionsSaveStatus.OK;
        }

        private void btnSunpathDefaults_Click(object sender, EventArgs e)
        {
            int[] monthDay = SunPathGenerator.DefaultMonthDay;
            // The defaults go into the configuration immediately, not only when Save runs.
            BrinoTra.Types.UserConfiguration.GetSingleton().SunpathMonthDay = monthDay;
            BrinoTra.Types.UserConfiguration.GetSingleton().SunpathYear = 0;
            // If same-day was on, unchecking it runs chkSunpathSameDay_CheckedChanged, which
            // re-enables the eleven month editors.
            chkSunpathSameDay.Checked = false;
            chkSunpathYear.Checked = false;
            udSunpathYear.Value = DateTime.Now.Year;
            udSunpathYear.Enabled = false;
            for (int i = 0; i < 12; i++)
            {
                udArray[i].Value = monthDay[i];
            }
        }

        private void chkSunpathSameDay_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSunpathSameDay.Checked)
            {
                int monthDay = (int)udJan.Value;
                // Starts at 1 because January is the source value.
                for (int i = 1; i < 12; i++)
                {
                    // Months whose maximum is below the day keep their own value. For example,
                    // with January at 31, February (max 28) and April, June, September and
                    // November (max 30) are left alone, while the rest become 31. All eleven are
                    // still disabled.
                    if (monthDay <= udArray[i].Properties.MaxValue)
                    {
                        udArray[i].Value = monthDay;
                    }
                    udArray[i].Enabled = false;
                }
            }
            else
            {
                for (int i = 1; i < 12; i++)
                {
                    udArray[i].Enabled = true;
                }
            }
        }

        /// <summary>
        /// Keeps the other months following January while same-day mode is on, using the same
        /// maximum rule.
        /// </summary>
        private void udJan_ValueChanged(object sender, EventArgs e)
        {
            if (chkSunpathSameDay.Checked)
            {
                int monthDay = (int)udJan.Value;
                for (int i = 1; i < 12; i++)
                {
                    if (monthDay <= udArray[i].Properties.MaxValue)
                    {
                        udArray[i].Value = monthDay;
                    }
                }
            }
        }

        /// <summary>
        /// Only toggles whether the editor is enabled. The value stays, and Save ignores it while
        /// unchecked.
        /// </summary>
        private void chkSunpathYear_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSunpathYear.Checked)
            {
                udSunpathYear.Enabled = true;
            }
            else
            {
                udSunpathYear.Enabled = false;
            }
        }
    }
}
