using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RM.NonPresenterForms;
using BrinoTra.Forms.Resources;
using BrinoTra.Types.ImageProcessing;

namespace RM.Evaluation
{
    /// <summary>
    /// The image chooser of an unlicensed install. Evaluation mode traces ordinary photos only:
    /// a sky image ("Sky#FullRes.jpg"), whose processing needs a licence, is refused.
    /// </summary>
    public class EvalImageProvider : IImageProvider
    {
        private readonly ImageProvider _provider = new ImageProvider();

        public bool SelectImage(string oldImageIdentity)
        {
            if (!_provider.SelectImage(oldImageIdentity))
                return false;

            if (LanlevioImage.IsSkyFullRes(_provider.ImageName))
            {
                XtraMessageBox.Show(TextMessages.ThisFunctionIsNotAvailab, TextMessages.DisabledFeature,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }

        public Image ChosenImage
        {
            get { return _provider.ChosenImage; }
        }

        public string ImageName
        {
            get { return _provider.ImageName; }
        }
    }
}
