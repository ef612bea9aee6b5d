using System;
using System.Globalization;
using DevExpress.XtraEditors;
using BrinoTra.Forms.Resources;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;

namespace RM.NonPresenterForms.TraceWizard
{
    /// <summary>
    /// The three distances the survey is moved by on the distance page. Each is entered as a
    /// distance and a direction; the signed values passed on are positive for Up, for the first
    /// horizontal direction of Init (South in the northern hemisphere, North in the southern) and
    /// for West in the northern hemisphere (East in the southern), matching the summary text that
    /// CreateTraceForm writes.
    /// </summary>
    public partial class MoveDistanceType2 : XtraUserControl
    {
        public delegate void PositionChangedHandler( double upDown, double forwardBackward, double rightLeft );

        /// <summary>
        /// Raised whenever a distance or a direction changes, and by SetValues.
        /// </summary>
        public event PositionChangedHandler PositionChanged;

        /// <summary>
        /// Keeps the change handlers quiet while several inputs are set from code.
        /// </summary>
        private bool _ignoreEvent;

        public MoveDistanceType2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the direction lists for the hemisphere, shows the distance units and clears the
        /// distances. Must be called before the control is used.
        /// </summary>
        public void Init( Hemisphere hemisphere )
        {
            _ignoreEvent = true;
            try
            {
                FillDirections( cmbUpDown, TextMessages.Up, TextMessages.Down );
                if( hemisphere == Hemisphere.Northern )
                {
                    FillDirections( cmbForwardBackward, TextMessages.South, TextMessages.North );
                    FillDirections( cmbRightLeft, TextMessages.West, TextMessages.East );
                }
                else
                {
                    FillDirections( cmbForwardBackward, TextMessages.North, TextMessages.South );
                    FillDirections( cmbRightLeft, TextMessages.East, TextMessages.West );
                }
                string units = UserConfigDb.UseMetricUnits ? TextMessages.Meters : TextMessages.Feet;
                lblUpDownUnits.Text = units;
                lblForwardBackwardUnits.Text = units;
                lblRightLeftUnits.Text = units;
                udUpDown.Value = 0;
                udForwardBackward.Value = 0;
                udRightLeft.Value = 0;
            }
            finally
            {
                _ignoreEvent = false;
            }
        }

        /// <summary>
        /// Shows signed distances, for example saved ones, and passes them on through
        /// PositionChanged. Distances beyond the input range are clamped.
        /// </summary>
        public void SetValues( double upDown, double forwardBackward, double rightLeft )
        {
            _ignoreEvent = true;
            try
            {
                SetValue( udUpDown, cmbUpDown, upDown );
                SetValue( udForwardBackward, cmbForwardBackward, forwardBackward );
                SetValue( udRightLeft, cmbRightLeft, rightLeft );
            }
            finally
            {
                _ignoreEvent = false;
            }
            OnPositionChanged();
        }

        /// <summary>
        /// Checks that each distance box holds a number within range, marking the boxes that do
        /// not. When all are valid, any distance still being typed is taken and the current values
        /// are passed on through PositionChanged before true is returned.
        /// </summary>
        public bool ValidateSurveyLocationAdjustment()
        {
            errorProvider.Clear();
            bool valid = true;
            foreach( SpinEdit spinEdit in new[] { udUpDown, udForwardBackward, udRightLeft } )
            {
                decimal typed;
                if( !decimal.TryParse( spinEdit.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out typed ) ||
                    typed < spinEdit.Minimum || typed > spinEdit.Maximum )
                {
                    errorProvider.SetError( spinEdit, string.Format( CultureInfo.CurrentCulture, "Enter a distance from {0} to {1}.",
                        spinEdit.Minimum, spinEdit.Maximum ) );
                    valid = false;
                }
            }
            if( !valid )
            {
                return false;
            }
            OnPositionChanged();
            return true;
        }

        private static void FillDirections( ComboBoxEdit comboBox, string positive, string negative )
        {
            int selectedIndex = comboBox.SelectedIndex;
            comboBox.Properties.Items.Clear();
            comboBox.Properties.Items.AddRange( new object[] { positive, negative } );
            comboBox.SelectedIndex = selectedIndex == 1 ? 1 : 0;
        }

        private static void SetValue( SpinEdit spinEdit, ComboBoxEdit comboBox, double value )
        {
            decimal distance = (decimal)Math.Round( Math.Abs( value ), 1, MidpointRounding.AwayFromZero );
            spinEdit.Value = Math.Min( spinEdit.Maximum, distance );
            comboBox.SelectedIndex = value < 0 ? 1 : 0;
        }

        private static double GetValue( SpinEdit spinEdit, ComboBoxEdit comboBox )
        {
            double distance = (double)spinEdit.Value;
            return comboBox.SelectedIndex == 1 ? -distance : distance;
        }

        private void OnPositionChanged()
        {
            var handler = PositionChanged;
            if( handler != null )
            {
                handler( GetValue( udUpDown, cmbUpDown ), GetValue( udForwardBackward, cmbForwardBackward ), GetValue( udRightLeft, cmbRightLeft ) );
            }
        }

        private void InputChanged( object sender, EventArgs e )
        {
            if( _ignoreEvent )
            {
                return;
            }
            errorProvider.Clear();
            OnPositionChanged();
        }
    }
}
