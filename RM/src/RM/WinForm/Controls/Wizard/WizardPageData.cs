/*
 * Bundles one wizard page with its previous and next pages, the panel that hosts it, a callback
 * for showing it, and its buttons. Every value except AllowNext is set once in the constructor and
 * then only read. AllowNext starts true and is the only value that can change later.
 */
using RM.WinForm.Controls.Wizard;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using RM.NonPresenterForms.TraceWizard;

namespace RM.WinForm.Controls.Wizard {
    internal class WizardPageData<TPage> {
        private readonly WizardButton[] _buttons;
        private readonly TPage _currentPage;
        private readonly TPage _previousPage;
        private readonly TPage _nextPage;
        private readonly PanelControl _panel;

        private readonly PageShowDelegate _pageShowDelegate;
        /// <summary>
        /// Callback signature for showing a page. The caller supplies the PageDirection of the
        /// move.
        /// </summary>
        public delegate void PageShowDelegate(PageDirection pageDirection);

        private bool _allowNext = true;

        /// <summary>
        /// Because of params, buttons can be listed inline. When none are passed, Buttons is an
        /// empty array rather than null.
        /// </summary>
        public WizardPageData(TPage currentPage, TPage previousPage, TPage nextPage, PanelControl panel,
            PageShowDelegate pageShowDelegate, params WizardButton[] buttons) {
            _currentPage = currentPage;
            _previousPage = previousPage;
            _nextPage = nextPage;
            _panel = panel;
            _pageShowDelegate = pageShowDelegate;
            _buttons = buttons;
        }

        public TPage CurrentPage {
            get { return _currentPage; }
        }

        public TPage PreviousPage {
            get { return _previousPage; }
        }

        public TPage NextPage {
            get { return _nextPage; }
        }

        public PanelControl Panel {
            get { return _panel; }
        }

        public PageShowDelegate OnPageShow {
            get { return _pageShowDelegate; }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so changes to its elements are seen by
        /// every holder of this object.
        /// </summary>
        public WizardButton[] Buttons {
            get { return _buttons; }
        }

        public bool AllowNext {
            get { return _allowNext; }
            set { _allowNext = value; }
        }
    }
}
