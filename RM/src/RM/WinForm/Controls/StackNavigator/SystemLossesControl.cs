/*
 * Shows one spin editor per loss category, built from the _categories table, and keeps the editors
 * in step with the presenter's SystemLosses. RefreshFromPresenter copies the stored fractions into
 * the editors as percentages while _ignoreEvents is set. Any later user edit rebuilds a whole
 * SystemLosses from all the editors and assigns it to the presenter. Restore Defaults stores a
 * default set, with mismatch adjusted for the design's base equipment, and then reloads the
 * editors. Until Presenter is set, every handler returns early.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraEditors;
using BrinoTra.Plugin.Types;
using RM.Presentation;
using Category = RM.WinForm.Controls.StackNavigator.SettingEditor<BrinoTra.Plugin.Types.SystemLosses>;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// The "System Losses" navigator panel: the itemised losses of the current design, in
    /// percent. Each edit is written back through DesignPresenter.SystemLosses, which stores it
    /// with the design and recalculates production.
    /// </summary>
    public class SystemLossesControl : XtraUserControl
    {
        private const int Margin0 = 6;
        private const int EditorWidth = 70;

        /// <summary>
        /// The list order is the row order in BuildLayout; each entry's getter and setter work on a
        /// fraction, while its editor shows that fraction as a percentage.
        /// </summary>
        private readonly List<Category> _categories = new List<Category>
        {
            new Category("Soiling", l => l.Soiling, (l, v) => l.Soiling = v),
            new Category("Snow", l => l.Snow, (l, v) => l.Snow = v),
            new Category("Mismatch", l => l.Mismatch, (l, v) => l.Mismatch = v),
            new Category("Wiring", l => l.Wiring, (l, v) => l.Wiring = v),
            new Category("Connections", l => l.Connections, (l, v) => l.Connections = v),
            new Category("Light-induced degr.", l => l.LightInducedDegradation, (l, v) => l.LightInducedDegradation = v),
            new Category("Nameplate rating", l => l.NameplateRating, (l, v) => l.NameplateRating = v),
            new Category("Age", l => l.Age, (l, v) => l.Age = v),
            new Category("Availability", l => l.Availability, (l, v) => l.Availability = v),
        };

        private DesignPresenter _presenter;
        private bool _ignoreEvents;
        private LabelControl _lblTotal;
        private SimpleButton _btnDefaults;

        public SystemLossesControl()
        {
            BuildLayout();
        }

        public DesignPresenter Presenter
        {
            set { _presenter = value; }
        }

        /// <summary>Loads the current design's losses.</summary>
        public void RefreshFromPresenter()
        {
            if (_presenter == null)
            {
                return;
            }

            SystemLosses losses = _presenter.SystemLosses;
            // Without this flag, each EditValue assignment would fire category_EditValueChanged
            // and store a mix of new and still-old editor values; the finally block clears the
            // flag even if loading throws.
            _ignoreEvents = true;
            try
            {
                foreach (Category category in _categories)
                {
                    // A null SystemLosses shows zero everywhere; for example, 0.025 becomes 2.5,
                    // and a value is clamped to 0–100 and rounded to two decimals.
                    double percent = losses == null ? 0.0 : category.Get(losses) * 100.0;
                    category.Editor.EditValue = (decimal)Math.Round(Math.Max(0.0, Math.Min(100.0, percent)), 2);
                }
            }
            finally
            {
                _ignoreEvents = false;
            }

            ShowTotal(losses);
        }

        private void category_EditValueChanged(object sender, EventArgs e)
        {
            if (_ignoreEvents || _presenter == null)
            {
                return;
            }

            // The presenter hands out a copy; the changed copy is stored back, which marks the
            // report dirty and starts the production calculation.
            SystemLosses losses = _presenter.SystemLosses ?? SystemLosses.DefaultCategoriesClass;
            // All categories are rewritten from their editors, not only the one that changed, so
            // the stored set always matches the whole panel; for example, an editor value of 2.5
            // is stored as 0.025.
            foreach (Category category in _categories)
            {
                category.Set(losses, (double)category.Editor.Value / 100.0);
            }

            _presenter.SystemLosses = losses;
            ShowTotal(losses);
        }

        private void btnDefaults_Click(object sender, EventArgs e)
        {
            if (_presenter == null)
            {
                return;
            }

            // Starts from the default set rather than the current values, so every category is
            // reset.
            SystemLosses losses = SystemLosses.DefaultCategoriesClass;
            var design = _presenter.CurrentDesign;
            if (design != null)
            {
                // No mismatch loss with microinverters or optimizers.
                losses.UpdateMismatch(design.BaseEquipment);
            }

            _presenter.SystemLosses = losses;
            // Reloads the editors from what the presenter now holds, with events suppressed, so no
            // edit is written back while they update.
            RefreshFromPresenter();
        }

        private void ShowTotal(SystemLosses losses)
        {
            // SystemLoss is shown as a percentage with one decimal, so 0.14 reads "Total losses:
            // 14.0%"; a null SystemLosses gives an empty label.
            _lblTotal.Text = losses == null
                ? string.Empty
                : string.Format("Total losses: {0:0.0}%", losses.SystemLoss * 100.0);
        }

        private void BuildLayout()
        {
            SuspendLayout();
            AutoScroll = true;
            int width = 200;
            var group = new GroupControl { Text = "System Losses (%)", Location = new Point(Margin0, Margin0), Width = width };
            int y = 20;
            foreach (Category category in _categories)
            {
                // The label is placed 3 px lower than its editor so that its text lines up with
                // the editor's text.
                var label = new LabelControl { Text = category.Caption, Location = new Point(Margin0, y + 3) };
                // Editors are right-aligned in the 200 px group: x = 200 − 70 − 6 = 124.
                var spin = new SpinEdit { Location = new Point(width - EditorWidth - Margin0, y), Width = EditorWidth };
                spin.Properties.IsFloatValue = true;
                spin.Properties.Mask.EditMask = "n2";
                spin.Properties.MinValue = 0m;
                spin.Properties.MaxValue = 99.99m;
                spin.Properties.Increment = 0.5m;
                spin.EditValueChanged += category_EditValueChanged;
                category.Editor = spin;
                group.Controls.Add(label);
                group.Controls.Add(spin);
                // Nine rows 26 px apart from y = 20 end at y = 254, so the total label sits at
                // 257, the button at 278, and the group is 308 px high.
                y += 26;
            }

            _lblTotal = new LabelControl { Location = new Point(Margin0, y + 3), Text = string.Empty };
            group.Controls.Add(_lblTotal);
            y += 24;
            _btnDefaults = new SimpleButton { Text = "Restore Defaults", Location = new Point(Margin0, y), Size = new Size(width - 2 * Margin0, 24) };
            _btnDefaults.Click += btnDefaults_Click;
            group.Controls.Add(_btnDefaults);
            y += 30;
            group.Height = y;

            Controls.Add(group);
            Name = "SystemLossesControl";
            // Adds a 6 px margin on each side of the group, giving 212 × 320 for the layout above.
            Size = new Size(width + 2 * Margin0, y + 2 * Margin0);
            ResumeLayout(false);
        }
    }
}
