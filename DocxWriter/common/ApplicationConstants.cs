namespace DocxWriter.common
{
    /// <summary>
    /// Names of the images the signature/header extraction leaves beside a mail's attachments.
    /// </summary>
    internal static class ApplicationConstants
    {
        internal const string EXT_SIGNATUREEXTACTEDIMAGE = ".png";
        internal const string FILENAME_HEADERABSTRACTIMAGE = "HeaderAbstractImage.png";
    }
}
