using DevExpress.XtraEditors;
using DevExpress.XtraTab;

namespace RM.NonPresenterForms.TraceWizard
{
    /// <summary>
    /// One page of the trace wizard: its panel, the tab page that holds the panel while another
    /// page is shown, and what to do when the page is shown. Fixed at construction.
    /// </summary>
    public class PageData
    {
        public delegate void PageShowDelegate( PageDirection pageDirection );

        private readonly CreateTracePage _createTracePage;
        private readonly PanelControl _panel;
        private readonly XtraTabPage _tabPage;
        private readonly PageShowDelegate _onPageShow;

        public PageData( CreateTracePage createTracePage, PanelControl panel, XtraTabPage tabPage, PageShowDelegate onPageShow )
        {
            _createTracePage = createTracePage;
            _panel = panel;
            _tabPage = tabPage;
            _onPageShow = onPageShow;
        }

        public CreateTracePage CreateTracePage
        {
            get { return _createTracePage; }
        }

        public PanelControl Panel
        {
            get { return _panel; }
        }

        public XtraTabPage TabPage
        {
            get { return _tabPage; }
        }

        /// <summary>
        /// May be null; ShowPage checks before calling it.
        /// </summary>
        public PageShowDelegate OnPageShow
        {
            get { return _onPageShow; }
        }
    }
}
