using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using BrinoTra.Plugin.Types;
using RM.Presentation;
using Factor = RM.WinForm.Controls.StackNavigator.SettingEditor<BrinoTra.Plugin.Types.DerateSettings>;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// The "Derate" navigator panel, shown instead of the system losses when the user
    /// configuration does not use system losses: which derate production uses (one system
    /// factor, the inverter's, or the product of the component factors) and the factors. Each
    /// edit is written back through DesignPresenter.DerateSettings, which stores it with the
    /// design and recalculates production.
    /// </summary>
    public class DerateControl : XtraUserControl
    {
        private const int Margin0 = 6;
        private const int EditorWidth = 70;

        /// <summary>
        /// List order is the display order of the rows under the system editor. The caption also
        /// acts as a key: UpdateEnabled finds the inverter row by the text "Inverter".
        /// </summary>
        private readonly List<Factor> _components = new List<Factor>
        {
            new Factor("PV module", d => d.DeratePVModule, (d, v) => d.DeratePVModule = v),
            new Factor("Inverter", d => d.DerateInverter, (d, v) => d.DerateInverter = v),
            new Factor("Mismatch", d => d.DerateMismatch, (d, v) => d.DerateMismatch = v),
            new Factor("Diodes", d => d.DerateDiodes, (d, v) => d.DerateDiodes = v),
            new Factor("DC wiring", d => d.DerateDCWiring, (d, v) => d.DerateDCWiring = v),
            new Factor("AC wiring", d => d.DerateACWiring, (d, v) => d.DerateACWiring = v),
            new Factor("Soiling", d => d.DerateSoiling, (d, v) => d.DerateSoiling = v),
            new Factor("Availability", d => d.DerateAvailability, (d, v) => d.DerateAvailability = v),
            new Factor("Tracking", d => d.DerateTracking, (d, v) => d.DerateTracking = v),
            new Factor("Age", d => d.DerateAge, (d, v) => d.DerateAge = v),
        };

        private DesignPresenter _presenter;
        private bool _ignoreEvents;
        private CheckEdit _rbSystem;
        private CheckEdit _rbInverter;
        private CheckEdit _rbComponents;
        private SpinEdit _seSystem;
        private LabelControl _lblOverall;

        public DerateControl()
        {
            BuildLayout();
            UpdateEnabled();
        }

        /// <summary>
        /// The presenter whose current design's derate is shown and edited. (The navigators do
        /// not set it yet; see the report.)
        /// </summary>
        public DesignPresenter Presenter
        {
            set { _presenter = value; }
        }

        /// <summary>Loads the current design's derate settings.</summary>
        public void RefreshFromPresenter()
        {
            if (_presenter == null)
            {
                return;
            }

            DerateSettings settings = _presenter.DerateSettings ?? DerateSettings.DefaultDerateSettings;
            // Assigning the radios and editors below raises value_Changed. While this flag is set,
            // those handlers only update enabling and write nothing back, so loading a design does
            // not store it again or start a recalculation. The finally clears the flag even if an
            // assignment throws.
            _ignoreEvents = true;
            try
            {
                // Exactly one radio ends up checked. UseComponents wins over UseInverter, and the
                // system derate is the fallback when neither is set. UseSystem is not read here.
                _rbComponents.Checked = settings.UseComponents;
                _rbInverter.Checked = !settings.UseComponents && settings.UseInverter;
                _rbSystem.Checked = !settings.UseComponents && !settings.UseInverter;
                _seSystem.EditValue = Clamp(settings.SystemDerate);
                foreach (Factor factor in _components)
                {
                    factor.Editor.EditValue = Clamp(factor.Get(settings));
                }
            }
            finally
            {
                _ignoreEvents = false;
            }

            // Called explicitly because assigning a radio the state it already has raises no
            // CheckedChanged, so enabling might not be updated otherwise.
            UpdateEnabled();
            ShowOverall(settings);
        }

        private static decimal Clamp(double factor)
        {
            // Keeps a stored factor inside the editors' 0 to 1 range and their three-decimal mask.
            // For example, 1.2 gives 1.000, -0.1 gives 0.000 and 0.96449 gives 0.964. Math.Round
            // rounds halves to even by default.
            return (decimal)Math.Round(Math.Max(0.0, Math.Min(1.0, factor)), 3);
        }

        private void value_Changed(object sender, EventArgs e)
        {
            var radio = sender as CheckEdit;
            // A radio switch raises CheckedChanged on both radios. Acting only on the checked one
            // means a switch stores the settings and recalculates once, not twice.
            if (radio != null && !radio.Checked)
            {
                // The radio being unchecked; the newly checked one reports the change.
                return;
            }

            // Enabling follows the radios even while loading, so it runs before the ignore check.
            UpdateEnabled();
            if (_ignoreEvents || _presenter == null)
            {
                return;
            }

            // The design's own object is handed out, so a copy is edited and stored back; the
            // setter marks the report dirty and starts the production calculation.
            DerateSettings current = _presenter.DerateSettings;
            var settings = current == null ? DerateSettings.DefaultDerateSettings : (DerateSettings)current.Clone();
            settings.UseComponents = _rbComponents.Checked;
            settings.UseInverter = _rbInverter.Checked;
            settings.UseSystem = _rbSystem.Checked;
            // Every editor is read on each change, disabled ones included, so the factors of an
            // unused mode are stored as shown rather than reset.
            settings.SystemDerate = (double)_seSystem.Value;
            foreach (Factor factor in _components)
            {
                factor.Set(settings, (double)factor.Editor.Value);
            }

            _presenter.DerateSettings = settings;
            ShowOverall(settings);
        }

        private void UpdateEnabled()
        {
            // Checking the system radio during BuildLayout raises value_Changed before any spin
            // editor exists. The last component editor is created last, so once it is set, every
            // editor is.
            if (_seSystem == null || _components[_components.Count - 1].Editor == null)
            {
                // Still being built.
                return;
            }

            _seSystem.Enabled = _rbSystem.Checked;
            foreach (Factor factor in _components)
            {
                // The inverter factor stays editable in inverter mode, since that mode uses it
                // alone. Every other factor is editable only in component mode.
                bool isInverter = factor.Caption == "Inverter";
                factor.Editor.Enabled = _rbComponents.Checked || (isInverter && _rbInverter.Checked);
            }
        }

        private void ShowOverall(DerateSettings settings)
        {
            // Shows the derate the settings select with three decimals, e.g. 0.8 shows as "Derate
            // used: 0.800".
            _lblOverall.Text = string.Format("Derate used: {0:0.000}", settings.SelectedDerate);
        }

        private void BuildLayout()
        {
            SuspendLayout();
            AutoScroll = true;
            int width = 200;
            var group = new GroupControl { Text = "Derate Factors", Location = new Point(Margin0, Margin0), Width = width };
            // Rows start 20 pixels down, below the group caption. Radios take 24 pixels and spin
            // rows 26, so with ten factors the group ends at 20 + 72 + 4 + 26 + 6 + 260 + 26 =
            // 414.
            int y = 20;
            _rbSystem = AddRadio(group, "System derate", ref y);
            _rbInverter = AddRadio(group, "Inverter derate", ref y);
            _rbComponents = AddRadio(group, "Component derates", ref y);
            _rbSystem.Checked = true;
            y += 4;
            _seSystem = AddSpinRow(group, "System", ref y, width);
            y += 6;
            foreach (Factor factor in _components)
            {
                factor.Editor = AddSpinRow(group, factor.Caption, ref y, width);
            }

            _lblOverall = new LabelControl { Location = new Point(Margin0, y + 3), Text = string.Empty };
            group.Controls.Add(_lblOverall);
            y += 26;
            group.Height = y;

            Controls.Add(group);
            Name = "DerateControl";
            // The control is the group plus a margin on every side, 212 by 426 with the current
            // rows. AutoScroll shows scroll bars when the docked section is smaller.
            Size = new Size(width + 2 * Margin0, y + 2 * Margin0);
            ResumeLayout(false);
        }

        private CheckEdit AddRadio(GroupControl group, string text, ref int y)
        {
            var radio = new CheckEdit { Text = text, Location = new Point(Margin0, y), Width = 180 };
            radio.Properties.CheckStyle = CheckStyles.Radio;
            radio.Properties.RadioGroupIndex = 1;
            radio.CheckedChanged += value_Changed;
            group.Controls.Add(radio);
            y += 24;
            return radio;
        }

        private SpinEdit AddSpinRow(GroupControl group, string caption, ref int y, int width)
        {
            var label = new LabelControl { Text = caption, Location = new Point(Margin0, y + 3) };
            // Editors are right-aligned in the group: 200 - 70 - 6 puts them at x = 124.
            var spin = new SpinEdit { Location = new Point(width - EditorWidth - Margin0, y), Width = EditorWidth };
            spin.Properties.IsFloatValue = true;
            spin.Properties.Mask.EditMask = "n3";
            spin.Properties.MinValue = 0m;
            spin.Properties.MaxValue = 1m;
            // Each spin step changes the factor by 0.005 and raises value_Changed, which stores
            // the settings.
            spin.Properties.Increment = 0.005m;
            spin.EditValueChanged += value_Changed;
            group.Controls.Add(label);
            group.Controls.Add(spin);
            y += 26;
            return spin;
        }
    }
}
