/*
 * Converts single colours between RGB and HSV. RGBtoHSV divides by 255 and yields hue in degrees,
 * with saturation and value from 0 to 1. HSVtoRGB takes that HSV form and multiplies its result
 * back up to 0 to 255.
 */
using System;

namespace BrinoTra.Types.ImageProcessing
{
    public static class ColorConvert
    {
        public static void RGBtoHSV(float r, float g, float b, out float h, out float s, out float v)
        {
            float max, min;
            float delta;
            max = MAX(r, g, b);
            min = MIN(r, g, b);
            // Value is scaled to 0..1, but delta stays in channel units, which the grey test below
            // depends on.
            v = max / 255;
            delta = max - min;
            if (max != 0)
            {
                // set s
                s = delta / max;    // s
            }
            else
            {
                // r = g = b = 0
                s = 0;
                h = 0;
                return;
            }

            // A spread under one channel unit counts as grey, so hue is set to 0 rather than
            // divided by a near-zero delta.
            if (Math.Abs(delta) < 1)
            {
                h = 0;
                return;
            }
            else
            {
                // Hue is first found in sixths of the wheel: a red maximum gives -1..1, green
                // gives 1..3 and blue gives 3..5. For r=0, g=255, b=0 this is 2, which times 60
                // gives 120.
                if (r == max)
                {
                    h = (g - b) / delta;    // set h
                }
                else if (g == max)
                {
                    h = 2 + (b - r) / delta;    // set h
                }
                else
                {
                    h = 4 + (r - g) / delta;    // set h
                }
            }
            h *= 60;                // set h
            if (h < 0)
            {
                h += 360;
            }
        }

        private static float MAX(float r, float g, float b)
        {
            float max = (r > g) ? r : g;
            max = (max > b) ? max : b;
            return max;
        }

        private static float MIN(float r, float g, float b)
        {
            float min;
            min = (r < g) ? r : g;
            min = (min < b) ? min : b;
            return min;
        }

        public static void HSVtoRGB(out float r, out float g, out float b, float h, float s, float v)
        {
            if (s == 0)
            {
                // achromatic (grey)
                r = g = b = v;
            }
            else
            {
                // The sector index comes from floor(h/60), and f is the position within that
                // sector. For h=120, s=1, v=1 this gives i=2 and f=0, so p=0 and t=0, giving r=0,
                // g=1, b=0, and 0, 255, 0 after scaling.
                h /= 60;     // sector 0 to 5
                int i = (int)Math.Floor(h);
                float f = h - i;            // fractional part of h
                float p = v * (1 - s);
                float q = v * (1 - s * f);
                float t = v * (1 - s * (1 - f));
                switch (i)
                {
                    case 0:
                        r = v;
                        g = t;
                        b = p;
                        break;
                    case 1:
                        r = q;
                        g = v;
                        b = p;
                        break;
                    case 2:
                        r = p;
                        g = v;
                        b = t;
                        break;
                    case 3:
                        r = p;
                        g = q;
                        b = v;
                        break;
                    case 4:
                        r = t;
                        g = p;
                        b = v;
                        break;
                    // Any index other than 0 to 4, such as 6 from a hue of 360, lands here.
                    default:        // case 5:
                        r = v;
                        g = p;
                        b = q;
                        break;
                }
            }
            r *= 255;
            g *= 255;
            b *= 255;
        }
    }
}
