/*
 * A DevExpress picture editor whose shown image is backed by a database file record identified by
 * FileId, with -1 meaning none. When the user puts in an image, the EditValueChanging handler
 * measures its serialized size against MaxFileSize. Depending on PictureResizeMode it then asks,
 * resizes or rejects, uploads the accepted bytes and stores the returned id. Setting FileId works
 * the other way: it downloads the file and shows it, with _fileIdChanging raised so that its own
 * Image assignment is not uploaded again. The remaining properties map onto editor Properties,
 * open an optional link on left click, and report data state for IData and IAccessRights.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using nsCommon;
using nsCommon.MDI.Threads;
using nsConstants;
using nsEnums;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using nsInterfaces;

namespace nsComponents
{
    public class PictureFileBox : PictureEdit, INoTabStop, ICustomComponent, IAccessRights, IData, IMultipleComponent, ICustomDpiHandling
    {
        #region Class instance variables

        /// <summary>
        /// File name sent with each upload.
        /// </summary>
        private const string _defaultImageFileName = "Image";
        /// <summary>
        /// Id of the shown file; -1 means no image.
        /// </summary>
        private int _fileId = -1;
        private string _openLinkOnClick = string.Empty;
        /// <summary>
        /// True while the FileId setter runs; the change handlers then return early so a downloaded
        /// image is not sent back to the database.
        /// </summary>
        private bool _fileIdChanging = false;

        #endregion


        #region Class constructor

        public PictureFileBox()
        {
            // default values
            MaxFileSize = 10485760;
            // MaxFileSize above is 10,485,760 = 10 × 1024 × 1024 bytes, matching its DefaultValue
            // attribute; oversized images ask the user by default.
            PictureResizeMode = PictureResizeMode.Ask;

            // Name is copied once here; later changes to Name do not update DataErrorMessage.
            DataErrorMessage = Name;

            FileCacheEnabled = true;

            // init control
            Properties.PictureAlignment = ContentAlignment.MiddleCenter;
            // Also turns on scroll bars; see IsZoomable.
            IsZoomable = true;

            // after inicialization
            MDIx.MainGuiThreadSafeExecution(delegate
            {
                // Handlers are subscribed on the GUI thread through MDIx.
                EditValueChanging += PictureFileBox_EditValueChanging;
                ImageChanged += PictureFileBox_ImageChanged;
                Click += PictureFileBox_Click;
            });
        }

        private void PictureFileBox_EditValueChanging(object sender, ChangingEventArgs e)
        {
            if (_fileIdChanging)
            {
                return;
            }

            // Clearing the picture only forgets the id; this handler makes no database call for
            // it.
            if (e.NewValue == null)
            {
                _fileId = -1;
                return;
            }

            MDIx.ShowProgressBar(delegate
            {
                // The new value is copied into a Bitmap and serialized with ToByteArray, and the
                // limit is checked against these bytes rather than any source file.
                Image image = new Bitmap((Image)e.NewValue);
                byte[] imageBytes = image.ToByteArray();

                if (imageBytes.Length > MaxFileSize)
                {
                    bool resizeImage;

                    // Example: with MaxFileSize 10,485,760 and a 12,000,000-byte image, Ask shows
                    // a Yes/No box, Resize shrinks without asking, and Reject warns and cancels;
                    // any unlisted mode throws.
                    switch (PictureResizeMode)
                    {
                        case PictureResizeMode.Ask:
                            if (MDIx.ShowMessageBox("Vložili ste obrázok, ktorého veľkosť presahuje maximálnu povolenú veľkosť.\nAby bolo možné obrázok uložiť, je potrebné ho zmenšiť.\n\nChcete zmenšiť obrázok?", "Príliš veľký obrázok", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                resizeImage = true;
                            }
                            else
                            {
                                resizeImage = false;
                            }
                            break;
                        case PictureResizeMode.Resize:
                            resizeImage = true;
                            break;
                        case PictureResizeMode.Reject:
                            resizeImage = false;
                            MDIx.ShowMessageBox("Vložili ste obrázok, ktorého veľkosť presahuje maximálnu povolenú veľkosť.\nObrázok nebude uložený.", "Príliš veľký obrázok", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        default:
                            throw new Exception("Neznáma hodnota nastavenia PictureResizeMode");
                    }

                    if (resizeImage == true)
                    {
                        // A null result from ImageServices.ResizeImage is treated as failure: a
                        // warning is shown, the change is marked cancelled and nothing is
                        // uploaded.
                        image = ImageServices.ResizeImage(image, MaxFileSize);

                        if (image == null)
                        {
                            MDIx.ShowMessageBox("Zmenšovanie obrázku na nastavenú maximálnu veľkosť bolo neúspešné.\nPožiadajte svojho dodávateľa softvéru EltaNia o nastavenie väčšieho limitu veľkosti obrázku.", "Neúspešná zmena veľkosti obrázku", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            // The resized image replaces the incoming value so the editor shows
                            // what is stored, and the bytes are recomputed for the upload.
                            e.NewValue = image;
                            imageBytes = image.ToByteArray();
                        }
                    }
                    else
                    {
                        // Declined or rejected: the change is marked cancelled and the upload is
                        // skipped.
                        e.Cancel = true;
                        return;
                    }
                }

                // The id returned by the upload becomes FileId.
                _fileId = DbFileServices.UploadFileToDatabase(imageBytes, _defaultImageFileName);
            });
        }

        protected void PictureFileBox_ImageChanged(object sender, EventArgs e)
        {
            if (_fileIdChanging)
            {
                return;
            }
        }

        private void PictureFileBox_Click(object sender, EventArgs e)
        {
            try
            {
                // Click is also raised without mouse arguments, for example from the keyboard. The
                // cast then yields null, and such clicks are ignored.
                if (e is MouseEventArgs && ((MouseEventArgs)e).Button == MouseButtons.Left)
                {
                    if (OpenLinkOnClick != string.Empty)
                    {
                        // Process.Start with a single string goes through the shell, so a web
                        // address, folder or file path opens in its default handler; any failure
                        // is rethrown with a context line.
                        System.Diagnostics.Process.Start(OpenLinkOnClick);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spracovávaní kliknutia na obrázok\n\n" + ex.Message);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Base painting is skipped only when the control is disabled and the OS major version
            // equals ComponentConstants.InvisibleReadonlyPictureHack_OSVersion; otherwise the
            // editor paints normally.
            if (Enabled || Environment.OSVersion.Version.Major != ComponentConstants.InvisibleReadonlyPictureHack_OSVersion)
            {
                base.OnPaint(e);
            }
        }


        #endregion


        #region ICustomDpiHandling implementation

        /// <summary>
        /// Method for ICustomDpiHandling interface implementation
        /// Scale component for new DPI
        /// </summary>
        public void ScaleToDpi(SizeF scaleFactor)
        {
            // empty implementation
        }

        #endregion


        #region Public class properties

        [Browsable(true)]
        [DefaultValue(-1)]
        [Description("ID súboru určujúceho obrázok, ktorý je zobrazovaný")]
        public int FileId
        {
            get
            {
                return _fileId;
            }
            set
            {
                try
                {
                    // Raised before any Image assignment and cleared in finally, so the change
                    // handlers stay quiet even if loading throws.
                    _fileIdChanging = true;
                    _fileId = value;

                    // -1 clears the image without touching the database.
                    if (_fileId == -1)
                    {
                        MDIx.MainGuiThreadSafeExecution(delegate
                        {
                            Image = null;
                        });
                    }
                    else
                    {
                        Image image = null;
                        MDIx.ShowProgressBar(delegate
                        {
                            try
                            {
                                // Example: FileId = 42 downloads file 42, using the cache when
                                // FileCacheEnabled is true, and converts the bytes to an Image.
                                image = DbFileServices.DownloadFileFromDatabase(_fileId, FileCacheEnabled).ToImage();
                            }
                            catch (ArgumentException)
                            {
                                // An ArgumentException here clears the picture and resets the id
                                // to -1; other exceptions reach the outer catch.
                                MDIx.MainGuiThreadSafeExecution(delegate
                                {
                                    Image = null;
                                    _fileId = -1;
                                });
                            }
                        });
                        MDIx.MainGuiThreadSafeExecution(delegate
                        {
                            // Runs after the progress-bar call; if the download failed, image is
                            // still null and null is assigned again.
                            Image = image;
                        });
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zobrazovaní obrázku\n\n" + ex.Message);
                }
                finally
                {
                    _fileIdChanging = false;
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(PictureResizeMode.Ask)]
        [Description("Nastavenie, ako sa má systém správať, keď používateľ vloží obrázok, ktorý prekročil maximálnu povolenú veľkosť")]
        public PictureResizeMode PictureResizeMode { get; set; }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či môže používateľ zoomovať obrázok cez kontextové menu")]
        public bool IsZoomable
        {
            get
            {
                // Reads only the zoom submenu flag, although the setter also toggles scroll bars.
                return Properties.ShowZoomSubMenu == DefaultBoolean.True;
            }
            set
            {
                Properties.ShowScrollBars = value;
                Properties.ShowZoomSubMenu = value ? DefaultBoolean.True : DefaultBoolean.False;
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či je alebo má byť obrázok proporčne roztiahnutý na celú plochu komponenty")]
        public bool FitImage
        {
            get
            {
                // True only for Squeeze; every other SizeMode makes FitImage read false.
                return Properties.SizeMode == DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            }
            set
            {
                // false selects Clip, which is also SizeMode's default.
                Properties.SizeMode = value ? DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze : DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;
            }
        }

        [Browsable(true)]
        [DefaultValue(DevExpress.XtraEditors.Controls.PictureSizeMode.Clip)]
        [Description("Spôsob roztiahnutia obrázku.\nPre proporčné roztiahnutie je možné použiť aj vlastnosť FitImage.")]
        public DevExpress.XtraEditors.Controls.PictureSizeMode SizeMode
        {
            get
            {
                // Shares Properties.SizeMode with FitImage, so the two properties overwrite each
                // other.
                return Properties.SizeMode;
            }
            set
            {
                Properties.SizeMode = value;
            }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Description("Adresa prepojenia, ktoré má byť otvorené pri kliknutí na obrázok. Môže to byť adresa webstránky, adresa adresára na lokálnom počítači alebo v lokálnej sieti, prípadne adresa súboru na webe, na lokálnom počítači alebo v lokálnej sieti.")]
        public string OpenLinkOnClick
        {
            get
            {
                return _openLinkOnClick;
            }
            set
            {
                // setCursor is true when the old link is non-empty and unsetCursor when the new
                // one is. A new link shows the hand cursor, clearing an existing link restores the
                // default cursor, and empty over empty leaves the cursor untouched.
                bool setCursor = _openLinkOnClick != string.Empty;
                bool unsetCursor = value != string.Empty;

                _openLinkOnClick = value;

                if (unsetCursor)
                {
                    Cursor = Cursors.Hand;
                }
                else if (setCursor)
                {
                    Cursor = Cursors.Default;
                }
            }
        }
        #endregion


        #region IAccessRights implementation

        /// <summary>
        /// Method for IAccessRights implementation
        /// Specify if GUI element can load file
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Nastavenie, či má PictureFileBox mať možnosť súbor aj nastaviť, alebo len otvoriť")]
        public virtual bool ReadOnly
        {
            get
            {
                // Maps straight to the editor's own read-only setting.
                return Properties.ReadOnly;
            }
            set
            {
                Properties.ReadOnly = value;
            }
        }
        #endregion


        #region IMultipleComponent implementation

        /// <summary>
        /// Method for IMultipleComponent implementation
        /// Represent underlying component control
        /// </summary>
        [Browsable(false)]
        public object InnerTag { get; set; }


        #endregion


        #region IData implementation

        /// <summary>
        /// Byte limit for the serialized image checked in PictureFileBox_EditValueChanging.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(10485760)]
        [Description("Vlastnosť, ktorá kontroluje maximálnu veľkosť vkladaného obrázku")]
        public int MaxFileSize { get; set; }

        [Browsable(true)]
        [DefaultValue(ContentAlignment.MiddleCenter)]
        [Description("Umiestnenie obrázku v rámci plochy určenej pre obrázok")]
        public ContentAlignment PictureAlignment
        {
            get
            {
                return Properties.PictureAlignment;
            }
            set
            {
                Properties.PictureAlignment = value;
            }
        }

        /// <summary>
        /// Method for IData interface implementation
        /// Information about initialization of data from DB
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool DataInitialized { get; set; }

        /// <summary>
        /// Method for IData interface implementation
        /// Data required, default false
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
        public virtual bool DataRequired { get; set; }

        /// <summary>
        /// Method for IData interface implementation
        /// Information about provided data in component
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool? DataDefined
        {
            // Always null for this component; HasDataValue reports whether an image is present.
            get
            {
                // data invalid cannot be occured
                return null;
            }
        }

        /// <summary>
        /// Method for IData interface implementation
        /// Containts error messasge in validating
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public virtual string DataErrorMessage { get; set; }

        /// <summary>
        /// Method for IData interface implementation
        /// Return true if UI items contain some value
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue
        {
            get
            {
                // Any id other than -1 counts as a value, whether it came from an upload or from
                // the FileId setter.
                if (FileId == -1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Method for IData interface implementation
        /// Unique component identification
        /// </summary>
        [Browsable(true)]
        public virtual string Alias { get; set; }

        /// <summary>
        /// Passed to DbFileServices.DownloadFileFromDatabase in the FileId setter.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či je aktívny cache súborov. Ak je cache aktívny, súbory uploadnuté do databázy a súbory stiahnuté z databázy sú držané v pamäti.")]
        public bool FileCacheEnabled { get; set; }

        #endregion


        #region IAccessRights implementation

        /// <summary>
        /// Method for IAccessRights interface implementation
        /// Data rights, e.g. Insert, Update, Delete, None
        /// </summary>
        [Browsable(false)]
        public nsEnums.ElementAccessType AccessRights
        {
            set
            {
                // Resolves the enclosing IMetaForm through Parent<IMetaForm>() and lets it apply
                // the rights to this control; the property has no getter.
                this.Parent<IMetaForm>().ApplyAccessRights(this, value);
            }
        }
        #endregion
    }
}
