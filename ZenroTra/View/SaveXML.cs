/*
 * Loads and stores the PDF page and Bates numbering settings kept in the shared
 * MigrationSettings.pdfPageDetails, using a JSON file. GetData builds a fresh settings object key
 * by key from the file and turns position codes into Position values. SaveData serializes the
 * current shared object into the file and replaces any older copy. Both methods work only through
 * the static MigrationSettings state, so a load overwrites anything a caller set before, and a
 * save writes whatever the last load or edit left there.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TORTEZA.Writer.SysWriterCommon;
using System.Runtime.CompilerServices;

namespace ZenroTra.View
{
    class SaveXML
    {
        PDFSettings pdfPageDetails = new PDFSettings();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetData(string FileName)
        {
            JObject jsonObject = null;
            JsonSerializer serializer = new JsonSerializer();
            // When the file is missing, nothing is read and MigrationSettings.pdfPageDetails keeps
            // its current object.
            if (File.Exists(FileName))
            {
                // The file is read at once, so a malformed file or a missing key leaves no
                // handle open on it.
                var stringReader = new StringReader(File.ReadAllText(FileName));
                JsonReader reader = new JsonTextReader(stringReader);
                // The top-level JSON value must be an object, because as yields null otherwise and
                // the next line dereferences it; the Root of a freshly parsed object is that
                // object itself.
                jsonObject = serializer.Deserialize(reader) as JObject;
                var root = jsonObject.Root;

                // A new PDFSettings and PdfBatesNum replace the old ones before any key is read. A
                // throw partway through therefore leaves the shared object only partly filled, and
                // any property not set below takes its value from the new object.
                MigrationSettings.pdfPageDetails = new PDFSettings();
                MigrationSettings.pdfPageDetails.PdfBatesNum = new PdfBatesNum();
                // Every string key must be present: the JObject indexer returns null for a missing
                // key, and calling ToString on that null throws.
                MigrationSettings.pdfPageDetails.Paper_Size = root["Paper_Size"].ToString();
                MigrationSettings.pdfPageDetails.Paper_Orientation = root["Paper_Orientation"].ToString();
                MigrationSettings.pdfPageDetails.Bottom_Margin = root["Bottom_Margin"].ToString();
                MigrationSettings.pdfPageDetails.Top_Margin = root["Top_Margin"].ToString();
                MigrationSettings.pdfPageDetails.Left_Margin = root["Left_Margin"].ToString();
                MigrationSettings.pdfPageDetails.Right_Margin = root["Right_Margin"].ToString();
                MigrationSettings.pdfPageDetails.PageHeaderText = root["PageHeaderText"].ToString();
                MigrationSettings.pdfPageDetails.PageFooterText = root["PageFooterText"].ToString();
                // Booleans are more lenient than strings here: a missing key gives null, which
                // Convert.ToBoolean turns into false, and a JSON true or false converts through
                // the token's IConvertible.
                MigrationSettings.pdfPageDetails.AppendAttachtoPdf = Convert.ToBoolean(root["AppendAttachtoPdf"]);
                MigrationSettings.pdfPageDetails.SaveAttachOnPin = Convert.ToBoolean(root["SaveAttachOnPin"]);
                MigrationSettings.pdfPageDetails.SaveAttachNativeFormat = Convert.ToBoolean(root["SaveAttachNativeFormat"]);
                MigrationSettings.pdfPageDetails.FileNameForAttch = root["FileNameForAttch"].ToString();
                MigrationSettings.pdfPageDetails.CreateFolderForAttach = Convert.ToBoolean(root["CreateFolderForAttach"]);
                // The Bates keys sit in a nested PdfBatesNum object, which must exist, because
                // indexing into a null token throws.
                MigrationSettings.pdfPageDetails.PdfBatesNum.SufixText = root["PdfBatesNum"]["SufixText"].ToString();
                MigrationSettings.pdfPageDetails.PdfBatesNum.PrefixText = root["PdfBatesNum"]["PrefixText"].ToString();
                MigrationSettings.pdfPageDetails.PdfBatesNum.IncrementedBy = root["PdfBatesNum"]["IncrementedBy"].ToString();
                MigrationSettings.pdfPageDetails.PdfBatesNum.BatesStartNo = root["PdfBatesNum"]["BatesStartNo"].ToString();
                MigrationSettings.pdfPageDetails.PdfBatesNum.BatesNoOfDigit = root["PdfBatesNum"]["BatesNoOfDigit"].ToString();
                MigrationSettings.pdfPageDetails.PdfBatesNum._DateTimeFormat = root["PdfBatesNum"]["_DateTimeFormat"].ToString();
                MigrationSettings.pdfPageDetails.PdfBatesNum.FontSize = root["PdfBatesNum"]["FontSize"].ToString();
                MigrationSettings.pdfPageDetails.PdfBatesNum._FontType = root["PdfBatesNum"]["_FontType"].ToString();
                MigrationSettings.pdfPageDetails.BatesNumbering = Convert.ToBoolean(root["BatesNumbering"]);
                MigrationSettings.pdfPageDetails.PdfBatesNum.ChkDateTime = Convert.ToBoolean(root["PdfBatesNum"]["ChkDateTime"]);
                MigrationSettings.pdfPageDetails.BatesSeries = Convert.ToBoolean(root["BatesSeries"]);
                // Positions are read as text, so a JSON number 8 and a string "8" both give "8".
                string batesNumberPosition = root["PdfBatesNum"]["_BatesNumberPosition"].ToString();
                string dateStampPosition = root["PdfBatesNum"]["_DateStampPosition"].ToString();
                // The color is read from ColorSelected inside PdfBatesNum but is stored on
                // PDFSettings itself, not on PdfBatesNum.
                MigrationSettings.pdfPageDetails.Color = root["PdfBatesNum"]["ColorSelected"].ToString();
                // Only the codes 1, 2, 3, 7, 8 and 9 are mapped; for example, "8" gives
                // BOTTOM_MIDDLE. Any other text matches no case, and the property keeps the value
                // the new PdfBatesNum gave it.
                switch (batesNumberPosition)
                {
                    case "1":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._BatesNumberPosition = TORTEZA.Writer.SysWriterCommon.Position.TOP_LEFT;
                        break;
                    case "2":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._BatesNumberPosition = TORTEZA.Writer.SysWriterCommon.Position.TOP_MIDDLE;
                        break;
                    case "3":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._BatesNumberPosition = TORTEZA.Writer.SysWriterCommon.Position.TOP_RIGHT;
                        break;
                    case "7":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._BatesNumberPosition = TORTEZA.Writer.SysWriterCommon.Position.BOTTOM_LEFT;
                        break;
                    case "8":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._BatesNumberPosition = TORTEZA.Writer.SysWriterCommon.Position.BOTTOM_MIDDLE;
                        break;
                    case "9":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._BatesNumberPosition = TORTEZA.Writer.SysWriterCommon.Position.BOTTOM_RIGHT;
                        break;
                }
                // Uses the same code table as the Bates number position, applied on its own, so
                // the two positions can differ.
                switch (dateStampPosition)
                {
                    case "1":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._DateStampPosition = TORTEZA.Writer.SysWriterCommon.Position.TOP_LEFT;
                        break;
                    case "2":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._DateStampPosition = TORTEZA.Writer.SysWriterCommon.Position.TOP_MIDDLE;
                        break;
                    case "3":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._DateStampPosition = TORTEZA.Writer.SysWriterCommon.Position.TOP_RIGHT;
                        break;
                    case "7":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._DateStampPosition = TORTEZA.Writer.SysWriterCommon.Position.BOTTOM_LEFT;
                        break;
                    case "8":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._DateStampPosition = TORTEZA.Writer.SysWriterCommon.Position.BOTTOM_MIDDLE;
                        break;
                    case "9":
                        MigrationSettings.pdfPageDetails.PdfBatesNum._DateStampPosition = TORTEZA.Writer.SysWriterCommon.Position.BOTTOM_RIGHT;
                        break;
                }

                reader.Close();
                stringReader.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveData(string FileName)
        {
            JsonSerializer serializer = new JsonSerializer();
            // An existing file is deleted first, so the new JSON is written into an empty file.
            if (File.Exists(FileName)) File.Delete(FileName);
            var streamWriter = new StreamWriter(FileName);
            JsonWriter writer = new JsonTextWriter(streamWriter);
            // The default serializer writes the shared settings with keys named after their
            // members, so GetData can read the file back only while those names match the keys it
            // looks up.
            serializer.Serialize(writer, MigrationSettings.pdfPageDetails);
            // Closing the JSON writer flushes the buffered text to disk; with default settings it
            // also closes the StreamWriter, so the next Close does nothing further.
            writer.Close();
            streamWriter.Close();
        }

    }
}
