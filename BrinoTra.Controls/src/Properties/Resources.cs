namespace BrinoTra.Controls.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up the bitmaps. They are PNG files embedded
    ///   from src/Resources, and every read returns a new Bitmap.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        internal Resources() {
        }
        
        /// <summary>
        ///   The stream is left open, because a Bitmap reads from its stream for as long as it lives.
        /// </summary>
        private static global::System.Drawing.Bitmap GetBitmap(string name) {
            return new global::System.Drawing.Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("BrinoTra.Controls.Resources." + name + ".png"));
        }
        
        public static global::System.Drawing.Bitmap inverter {
            get {
                return GetBitmap("inverter");
            }
        }
        
        public static global::System.Drawing.Bitmap inverterString {
            get {
                return GetBitmap("inverterString");
            }
        }
        
        public static global::System.Drawing.Bitmap notsurvey {
            get {
                return GetBitmap("notsurvey");
            }
        }
        
        public static global::System.Drawing.Bitmap pencilCursor {
            get {
                return GetBitmap("pencilCursor");
            }
        }
        
        public static global::System.Drawing.Bitmap survey {
            get {
                return GetBitmap("survey");
            }
        }
    }
}
