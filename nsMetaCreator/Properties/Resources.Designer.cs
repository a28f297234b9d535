namespace nsMetaCreator.Properties {
    /// <summary>
    ///   The bitmaps of FormMainCreator's tool strip, from Resources.resx.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("nsMetaCreator.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Bitmap toolStripButtonCopy {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("toolStripButtonCopy"); }
        }
        
        internal static global::System.Drawing.Bitmap toolStripButtonDelete {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("toolStripButtonDelete"); }
        }
        
        internal static global::System.Drawing.Bitmap toolStripButtonSaveWindow {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("toolStripButtonSaveWindow"); }
        }
    }
}
