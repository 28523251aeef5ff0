using System;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;
using PdfSharp.WPFonts;

namespace PdfWriter
{
    /// <summary>
    /// PDFsharp finds no system fonts by itself outside Windows: every family is drawn with the
    /// first sans-serif font present (Arial on Windows, DejaVu Sans or Liberation Sans on Linux),
    /// else with the Segoe WP font that ships in PDFsharp's package.
    /// </summary>
    internal class FontResolver : IFontResolver
    {
        private static readonly string m_strWinFonts = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
        private static readonly string[][] CANDIDATES =
        {
            new[] { Path.Combine(m_strWinFonts, "arial.ttf"), Path.Combine(m_strWinFonts, "arialbd.ttf") },
            new[] { "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf" },
            new[] { "/usr/share/fonts/truetype/liberation/LiberationSans-Regular.ttf", "/usr/share/fonts/truetype/liberation/LiberationSans-Bold.ttf" },
        };

        public FontResolverInfo ResolveTypeface(string p_strFamilyName, bool p_bIsBold, bool p_bIsItalic)
        {
            return new FontResolverInfo(p_bIsBold ? "Sans-Bold" : "Sans", false, p_bIsItalic);
        }

        public byte[] GetFont(string p_strFaceName)
        {
            bool bBold = p_strFaceName.EndsWith("-Bold");
            string[] arrFiles = CANDIDATES.FirstOrDefault(c => Path.IsPathRooted(c[0]) && File.Exists(c[0]));
            if (arrFiles == null)
                return bBold ? FontDataHelper.SegoeWPBold : FontDataHelper.SegoeWP;
            return File.ReadAllBytes(bBold && File.Exists(arrFiles[1]) ? arrFiles[1] : arrFiles[0]);
        }
    }
}
