/*
 * Copies the PDF page size, landscape flag and page-size query setting from UserConfigDb into the
 * view on construction; edits stay in the view until SaveChanges writes all three back.
 */
using BrinoTra.Plugin.Types;
using BrinoTra.Types;

namespace RM.Presentation
{
    public class PDFPageSizePresenter
    {
        private readonly IPDFPageSizeView _view;

        public PDFPageSizePresenter(IPDFPageSizeView view)
        {
            _view = view;
            PDFPageSize size = UserConfigDb.PDFPageSize;
            _view.PDFPageSize = size;
            _view.PDFLandscape = UserConfigDb.PDFLandscape;
            _view.PDFPageSizeQuery = UserConfigDb.PDFPageSizeQuery;
        }

        public void SaveChanges()
        {
            UserConfigDb.PDFPageSize = _view.PDFPageSize;
            UserConfigDb.PDFLandscape = _view.PDFLandscape;
            UserConfigDb.PDFPageSizeQuery = _view.PDFPageSizeQuery;
        }
    }
}
