/*
 * Checks whether a license file is accepted by both Aspose.Words and Aspose.Html. It loads the
 * file once into memory and applies the same bytes to each library in turn. It also holds key
 * arrays and an XOR routine that combines a buffer with a key byte by byte.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace DocxWriter
{
    class FileProtectionAsposePDF
    {
        #region Public methods

        public FileProtectionAsposePDF()
        {
            try
            {
                // The runtime type name becomes the prefix of this class's log messages.
                CLASS_NAME = this.GetType().Name;
                key = new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
                Generalkey = new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };

                AsposeEncryptionKEY = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            }
            catch (Exception ex) { }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsValidAsposeLicense(String LicPath)
        {
            bool IsValid = false;
            try
            {
                // A null or empty path, or one naming no file, returns false before either license
                // is touched.
                if (string.IsNullOrEmpty(LicPath) || !System.IO.File.Exists(LicPath))
                {
                    m_objLogFile.Error(CLASS_NAME + " === IsValidAsposeLicense ===> License file not exists.");
                    return IsValid;
                }

                byte[] file = System.IO.File.ReadAllBytes(LicPath);
                System.IO.MemoryStream mem = new System.IO.MemoryStream(file);
                mem.Position = 0;
                Aspose.Words.License lic = new Aspose.Words.License();

                mem.Position = 0;
                lic.SetLicense(mem);

                Aspose.Html.License html_lic = new Aspose.Html.License();

                // Reading the license for Words moves the stream position, so the stream is
                // rewound to let Html read the same bytes from the start.
                mem.Position = 0;
                html_lic.SetLicense(mem);
                // This is reached only when both SetLicense calls return; an exception from either
                // library or from the file read yields false.
                IsValid = true;
            }
            catch (System.Exception ex)
            {
                IsValid = false;
            }
            return IsValid;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private byte[] EncryptDecryptLicense(byte[] licBytes, byte[] pkey)
        {
            // The output has the length of licBytes, and pkey must be at least that long or
            // indexing throws. Applying XOR twice with the same key restores the input: 0x5A ^
            // 0x0F = 0x55, and 0x55 ^ 0x0F = 0x5A.
            byte[] m_arrKey = new byte[licBytes.Length];

            for (int i = 0; i < licBytes.Length; i++)
            {
                m_arrKey[i] = Convert.ToByte(licBytes[i] ^ pkey[i]);
            }

            return m_arrKey;
        }

        #endregion
        #region Global Fields Decelaration
        private static log4net.ILog m_objLogFile;
        private string CLASS_NAME;

        private byte[] key = new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
        private byte[] Generalkey = new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };

        private byte[] AsposeEncryptionKEY;
        #endregion

    }
}
