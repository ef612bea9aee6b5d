/*
 * Applies a process-wide font scale to a WinForms form. ScaleFont stores the form and base font in
 * static fields and then sets the form's font from them. FontScale must be set before that call to
 * affect the result.
 */
using System.Windows.Forms;
using System.Drawing;
using System;

namespace BrinoTra.Plugin.Types
{
    public static class WinFormScaleFont
    {
        private const float DefalutFontScale = 1.0f;

        /// <summary>
        /// Scale setting for the default device.
        /// </summary>
        /// <remarks>
        /// A value of 1.0 reproduces the rendering from the default value of 1.0.
        /// </remarks>
        public static float FontScale
        {
            get
            {
                return _fontScale;
            }
            set
            {
                _fontScale = value;
            }
        }
        private static float _fontScale = DefalutFontScale;

        public static void ScaleFont(Form form, Font defaultFont)
        {
            // These statics keep only the most recent form and font, so each call replaces the
            // previous ones.
            _form = form;
            _defaultFont = defaultFont;
            ScaleFont();
        }

        private static Form _form;
        private static Font _defaultFont;

        private static Font ScaleFont(Font font, float scale)
        {
            return new Font(font.FontFamily, font.SizeInPoints * scale);
        }

        private const double EPSILON = 0.02f;
        /// <summary>
        /// A scale within 0.02 of 1.0 (for example 1.01) snaps back to 1.0 and reuses the base font
        /// unchanged. Otherwise a new font is built, so a scale of 1.25 turns an 8-point font into
        /// 10 points.
        /// </summary>
        private static void ScaleFont()
        {
            if (Math.Abs(_fontScale - DefalutFontScale) < EPSILON)
            {
                _fontScale = DefalutFontScale;
                _form.Font = _defaultFont;
            }
            else
                _form.Font = ScaleFont(_defaultFont, _fontScale);
        }
    }
}
