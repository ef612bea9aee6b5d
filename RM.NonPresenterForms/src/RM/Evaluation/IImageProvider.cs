using System.Drawing;

namespace RM.Evaluation
{
    /// <summary>
    /// Picks the photo a new survey is traced on.
    /// </summary>
    public interface IImageProvider
    {
        /// <summary>
        /// Lets the user choose an image; false when nothing usable was chosen.
        /// </summary>
        bool SelectImage(string oldImageIdentity);

        Image ChosenImage { get; }

        string ImageName { get; }
    }
}
