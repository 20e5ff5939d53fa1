/*
 * Lazily builds and caches the fonts, hand cursor and bitmaps the UI draws with, creating each on
 * first request and reusing it afterwards. Every font derives from Font_Default, which takes a
 * family named arial when one is found and otherwise the system message box family; the family
 * name string and the sized variants all flow from it. Font getters hand out clones, so callers
 * own what they receive while the cached originals stay here until the finalizer disposes them.
 * Bitmaps and the cursor are returned as the cached instance itself, shared by all callers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using calbeBex.Utilities;

namespace herdProtectScan
{
    public sealed partial class ResourceManager
    {
        /// <summary>
        /// Tri-state cache for Font_IsSegoeUI: -1 means not yet computed, 1 means the default
        /// family name contains segoe, and 0 means it does not.
        /// </summary>
        private int _Font_IsSegoeUI = -1;
        /// <summary>
        /// An empty string marks the family name as not yet read; Font_Default_FontFamilyName fills
        /// it in once.
        /// </summary>
        private string _Font_Default_FontFamilyName = "";
        /// <summary>
        /// Cached original fonts, null until their getter first runs. The getters return clones of
        /// these, and the finalizer disposes them.
        /// </summary>
        private Font _Font_Default = null;
        private Font _Font_Default_Bold = null;
        private Font _Font_Default_Plus1 = null;
        private Font _Font_Default_Plus1_Bold = null;
        private Font _Font_Default_Plus2 = null;
        private Font _Font_Default_Plus2_Bold = null;
        private Font _Font_Default_Plus4 = null;
        private Font _Font_Default_Plus4_Bold = null;
        private Font _Font_Default_Minus1 = null;
        private Font _Font_Default_Minus1_Bold = null;
        /// <summary>
        /// Cached cursor from Cursor_Hand, disposed in the finalizer along with the fonts.
        /// </summary>
        private System.Windows.Forms.Cursor _Cursor_Hand = null;
        /// <summary>
        /// Cached resource bitmaps. Each getter stores the first one it reads and keeps returning
        /// that same instance; the finalizer does not dispose these.
        /// </summary>
        private Bitmap _Bitmap_formminimize_normal = null;
        private Bitmap _Bitmap_formminimize_hover = null;
        private Bitmap _Bitmap_formminimize_pressed = null;
        private Bitmap _Bitmap_formclose_normal = null;
        private Bitmap _Bitmap_formclose_hover = null;
        private Bitmap _Bitmap_formclose_pressed = null;
        private Bitmap _Bitmap_enginesprites = null;
        private Bitmap _Bitmap_enginesprites_250 = null;

        /// <summary>
        /// Disposes the cached cursor and fonts when the instance is collected. A single try covers
        /// all the calls, so an exception in one Dispose skips every one after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ~ResourceManager()
        {
            try
            {
                if (_Cursor_Hand != null) _Cursor_Hand.Dispose();
                if (_Font_Default != null) _Font_Default.Dispose();
                if (_Font_Default_Bold != null) _Font_Default_Bold.Dispose();
                if (_Font_Default_Plus1 != null) _Font_Default_Plus1.Dispose();
                if (_Font_Default_Plus1_Bold != null) _Font_Default_Plus1_Bold.Dispose();
                if (_Font_Default_Plus2 != null) _Font_Default_Plus2.Dispose();
                if (_Font_Default_Plus2_Bold != null) _Font_Default_Plus2_Bold.Dispose();
                if (_Font_Default_Plus4 != null) _Font_Default_Plus4.Dispose();
                if (_Font_Default_Plus4_Bold != null) _Font_Default_Plus4_Bold.Dispose();
                if (_Font_Default_Minus1 != null) _Font_Default_Minus1.Dispose();
                if (_Font_Default_Minus1_Bold != null) _Font_Default_Minus1_Bold.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Nothing is created here; every resource is built on first access through its property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceManager()
        {
        }

        public Boolean Font_IsSegoeUI
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // Computed only once. If reading the family name throws, the field stays -1,
                    // false is returned, and the next call tries again.
                    if (_Font_IsSegoeUI == -1)
                    {
                        // This is a case-insensitive substring test, so any family containing
                        // segoe, such as Segoe UI, counts.
                        if (Font_Default_FontFamilyName.ToLower().Contains("segoe"))
                        {
                            _Font_IsSegoeUI = 1;
                        }
                        else
                        {
                            _Font_IsSegoeUI = 0;
                        }
                    }
                }
                catch
                {
                }

                if (_Font_IsSegoeUI == 1)
                    return true;

                return false;
            }
        }

        public String Font_Default_FontFamilyName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // Reading Font_Default here may build the default font first. Caching the name
                    // lets later calls skip that work, and the clone that Font_Default returns is
                    // used only for its family.
                    if (_Font_Default_FontFamilyName.Length == 0)
                    {
                        _Font_Default_FontFamilyName = Font_Default.FontFamily.Name;
                    }
                }
                catch
                {
                }

                return _Font_Default_FontFamilyName;
            }
        }

        public Font Font_Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // The font is chosen once, in three tiers. First comes the message box font's
                    // family, at 9 points, if its name under language id 0x09 is arial. Next comes
                    // the first installed family with that name, at 9 points. Last comes the
                    // message box family at 10 points.
                    if (_Font_Default == null)
                    {
                        string s = System.Drawing.SystemFonts.MessageBoxFont.FontFamily.GetName(0x09);
                        if (s.ToLower() == "arial")
                        {
                            // The Font constructor gets the family's Name, not the 0x09 name that
                            // was compared above.
                            _Font_Default = new Font(System.Drawing.SystemFonts.MessageBoxFont.FontFamily.Name, (float)9, FontStyle.Regular, GraphicsUnit.Point, 0);
                        }
                        else
                        {
                            Boolean boolFontArialFound = false;
                            System.Drawing.Text.InstalledFontCollection fonts = new System.Drawing.Text.InstalledFontCollection();
                            // Scans the installed families in order and stops at the first match;
                            // the collection exists only for this lookup.
                            for (int i = 0; i < fonts.Families.Length; i++)
                            {
                                if (fonts.Families[i].GetName(0x09).ToLower() == "arial")
                                {
                                    _Font_Default = new Font(fonts.Families[i].Name, (float)9, FontStyle.Regular, GraphicsUnit.Point, 0);
                                    boolFontArialFound = true;
                                    break;
                                }
                            }
                            if (!boolFontArialFound)
                            {
                                string sSysFontFamilyName = System.Drawing.SystemFonts.MessageBoxFont.FontFamily.GetName(0x09).ToLower();
                                float fSysFontSize = (float)10;
                                // A Segoe UI message box font keeps its own size instead of 10
                                // points, so a 9 pt Segoe UI system font yields a 9 pt default.
                                if (sSysFontFamilyName == "segoe ui")
                                    fSysFontSize = System.Drawing.SystemFonts.MessageBoxFont.Size;
                                _Font_Default = new Font(System.Drawing.SystemFonts.MessageBoxFont.FontFamily.Name, fSysFontSize, FontStyle.Regular, GraphicsUnit.Point,0x00);
                            }
                        }
                    }
                }
                catch
                {
                }

                // Each call returns a new clone, so a caller may dispose or change it without
                // affecting the cached font or other callers.
                return (Font)_Font_Default.Clone();
            }
        }

        public Font Font_Default_Bold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_Font_Default_Bold == null)
                    {
                        // Uses the same family name and size as Font_Default, in bold; a 9 pt
                        // default gives a 9 pt bold font.
                        _Font_Default_Bold = new Font(Font_Default_FontFamilyName, Font_Default.Size, FontStyle.Bold, GraphicsUnit.Point, 0x00);
                    }
                }
                catch
                {
                }

                return (Font)_Font_Default_Bold.Clone();
            }
        }

        public Font Font_Default_Plus1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_Font_Default_Plus1 == null)
                    {
                        // One point larger than the default, so 9 pt becomes 10 pt. The Plus2 and
                        // Plus4 getters follow the same pattern and give 11 pt and 13 pt.
                        _Font_Default_Plus1 = new Font(Font_Default_FontFamilyName, Font_Default.Size + 1, FontStyle.Regular, GraphicsUnit.Point, 0x00);
                    }
                }
                catch
                {
                }

                return (Font)_Font_Default_Plus1.Clone();
            }
        }

        public Font Font_Default_Plus1_Bold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_Font_Default_Plus1_Bold == null)
                    {
                        // This bold variant is built separately from the family name and the
                        // default size, not derived from the cached Plus1 font.
                        _Font_Default_Plus1_Bold = new Font(Font_Default_FontFamilyName, Font_Default.Size + 1, FontStyle.Bold, GraphicsUnit.Point, 0x00);
                    }
                }
                catch
                {
                }

                return (Font)_Font_Default_Plus1_Bold.Clone();
            }
        }

        public Font Font_Default_Plus2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_Font_Default_Plus2 == null)
                    {
                        _Font_Default_Plus2 = new Font(Font_Default_FontFamilyName, Font_Default.Size + 2, FontStyle.Regular, GraphicsUnit.Point, 0x00);
                    }
                }
                catch
                {
                }

                return (Font)_Font_Default_Plus2.Clone();
            }
        }

        public Font Font_Default_Plus2_Bold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_Font_Default_Plus2_Bold == null)
                    {
                        _Font_Default_Plus2_Bold = new Font(Font_Default_FontFamilyName, Font_Default.Size + 2, FontStyle.Bold, GraphicsUnit.Point, 0x00);
                    }
                }
                catch
                {
                }

                return (Font)_Font_Default_Plus2_Bold.Clone();
            }
        }

        public Font Font_Default_Plus4
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_Font_Default_Plus4 == null)
                    {
                        _Font_Default_Plus4 = new Font(Font_Default_FontFamilyName, Font_Default.Size + 4, FontStyle.Regular, GraphicsUnit.Point, 0x00);
                    }
                }
                catch
                {
                }

                return (Font)_Font_Default_Plus4.Clone();
            }
        }

        public Font Font_Default_Plus4_Bold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_Font_Default_Plus4_Bold == null)
                    {
                        _Font_Default_Plus4_Bold = new Font(Font_Default_FontFamilyName, Font_Default.Size + 4, FontStyle.Bold, GraphicsUnit.Point, 0x00);
                    }
                }
                catch
                {
                }

                return (Font)_Font_Default_Plus4_Bold.Clone();
            }
        }

        public Font Font_Default_Minus1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_Font_Default_Minus1 == null)
                    {
                        // One point smaller than the default, so a 9 pt default gives 8 pt.
                        _Font_Default_Minus1 = new Font(Font_Default_FontFamilyName, Font_Default.Size - 1, FontStyle.Regular, GraphicsUnit.Point, 0x00);
                    }
                }
                catch
                {
                }

                return (Font)_Font_Default_Minus1.Clone();
            }
        }

        public Font Font_Default_Minus1_Bold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_Font_Default_Minus1_Bold == null)
                    {
                        // Shrinks by half a point, whereas Font_Default_Minus1 shrinks by a full
                        // point; a 9 pt default yields 8.5 pt bold.
                        _Font_Default_Minus1_Bold = new Font(Font_Default_FontFamilyName, Font_Default.Size - 0.5F, FontStyle.Bold, GraphicsUnit.Point, 0x00);
                    }
                }
                catch
                {
                }

                return (Font)_Font_Default_Minus1_Bold.Clone();
            }
        }

        public String Font_HTMLCSS_Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // On first use this call reads Font_Default_FontFamilyName, which fills
                // _Font_Default_FontFamilyName. The return below reads that field directly, not
                // through its property.
                if (Font_IsSegoeUI)
                    return "Arial,sans-serif";

                // Single quotes are stripped so the name fits inside the added ones. For a family
                // named Tahoma the result is "'Tahoma',Arial,sans-serif", outer double quotes
                // included.
                return "\"'" + this._Font_Default_FontFamilyName.Replace("'", "") + "',Arial,sans-serif\"";
            }
        }

        public System.Windows.Forms.Cursor Cursor_Hand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_Cursor_Hand == null)
                    {
                        IntPtr hand;
                        // Asks NativeMethods.LoadCursor for cursor id 32649 with a zero module
                        // handle. A nonzero handle is wrapped in a new Cursor; a zero handle falls
                        // back to the framework's Cursors.Hand.
                        hand = NativeMethods.LoadCursor(System.IntPtr.Zero, 32649);
                        IntPtr tmp = IntPtr.Zero;
                        if (!tmp.Equals(hand))
                        {
                            _Cursor_Hand = new Cursor(hand);
                        }
                        else
                        {
                            _Cursor_Hand = System.Windows.Forms.Cursors.Hand;
                        }
                    }
                }
                catch
                {
                }

                return _Cursor_Hand;
            }
        }

        /// <summary>
        /// The base name of the program's resources.
        /// </summary>
        public String BaseName
        {
            // The global:: path reaches the generated Properties.Resources class, whose
            // ResourceManager is the resource loader, not this class of the same name.
            get { return global::herdProtectScan.Properties.Resources.ResourceManager.BaseName; }
        }

        public Bitmap Bitmap_enginesprites
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Loaded once from the generated resources and then shared: callers get the same
                // Bitmap every time, so disposing it affects every later caller.
                if (_Bitmap_enginesprites == null)
                {
                    _Bitmap_enginesprites = global::herdProtectScan.Properties.Resources.enginesprites;
                }
                return _Bitmap_enginesprites;
            }
        }

        public Bitmap Bitmap_enginesprites_250
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_Bitmap_enginesprites_250 == null)
                {
                    _Bitmap_enginesprites_250 = global::herdProtectScan.Properties.Resources.enginesprites_250;
                }
                return _Bitmap_enginesprites_250;
            }
        }

        public Bitmap Bitmap_formminimize_normal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_Bitmap_formminimize_normal == null)
                {
                    // Follows the same load-once, shared-instance pattern as Bitmap_enginesprites,
                    // as do the other form button bitmaps below.
                    _Bitmap_formminimize_normal = global::herdProtectScan.Properties.Resources.formminimize_normal;
                }
                return _Bitmap_formminimize_normal;
            }
        }

        public Bitmap Bitmap_formminimize_hover
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_Bitmap_formminimize_hover == null)
                {
                    _Bitmap_formminimize_hover = global::herdProtectScan.Properties.Resources.formminimize_hover;
                }
                return _Bitmap_formminimize_hover;
            }
        }

        public Bitmap Bitmap_formminimize_pressed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_Bitmap_formminimize_pressed == null)
                {
                    _Bitmap_formminimize_pressed = global::herdProtectScan.Properties.Resources.formminimize_pressed;
                }
                return _Bitmap_formminimize_pressed;
            }
        }

        public Bitmap Bitmap_formclose_normal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_Bitmap_formclose_normal == null)
                {
                    _Bitmap_formclose_normal = global::herdProtectScan.Properties.Resources.formclose_normal;
                }
                return _Bitmap_formclose_normal;
            }
        }

        public Bitmap Bitmap_formclose_hover
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_Bitmap_formclose_hover == null)
                {
                    _Bitmap_formclose_hover = global::herdProtectScan.Properties.Resources.formclose_hover;
                }
                return _Bitmap_formclose_hover;
            }
        }

        public Bitmap Bitmap_formclose_pressed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_Bitmap_formclose_pressed == null)
                {
                    _Bitmap_formclose_pressed = global::herdProtectScan.Properties.Resources.formclose_pressed;
                }
                return _Bitmap_formclose_pressed;
            }
        }
    }
}
