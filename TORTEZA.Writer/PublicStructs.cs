using System.Collections;
using System.Collections.Generic;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer.SysWriterCommon;


namespace TORTEZA.Writer
{
	#region PUBLIC STRUCT-NamingConventionForAttachments
	
	public class NamingConventionForAttachments
	{
		public ArrayList AttachmentNamingConventionProperties;
		public string Delimiter;
		public string Prefix;
		public string Suffix;
	}

	#endregion
	#region PUBLIC STRUCT-CreateParams

		/// <summary>
		/// Per-item export options. Reference fields start null, counters start at zero, and only
		/// the header flags below are pre-set.
		/// </summary>
		public class CreateParams
	    {
			public NamingConventionForAttachments AttachmentConventionObject;
	        public string HtmlContent;
			public string DestinationFolderPath;
	        public string DestinationFileNameWithoutExtension;
			public GenericMessageItem objGenericMsgItem;
			public GenericEntity objGenericItem;
			public string TempStorageFolderPath;

			/// <summary> Retrieves or sets the sender visibility details</summary>
			public bool ShowSender = true;
			/// <summary> Retrieves or sets the ShowInternetHeader </summary>
			public bool ShowInternetHeader = true;
			/// <summary> Retrieves or sets the Receiver Visibility Details </summary>
			public bool ShowReceiver = true;
			/// <summary> Retrieves or sets the CC Visibility </summary>
			public bool ShowCC = true;
			/// <summary> Retrieves or sets the Date Visibility </summary>
			public bool ShowDate = true;
			/// <summary> Retrieves or sets the Subject Visibility </summary>
			public bool ShowSubject = true;

			/// <summary> Retrieves or sets the Attachment Visibility </summary>
			public bool ShowAttachment = true;

			/// <summary> Retrieves or sets the Images Visibility </summary>
			public bool ShowImages = true;

			/// <summary> Retrieves or sets the RFCHeaders Visibility </summary>
			public bool ShowRfcHeaders;

			/// <summary> Retrieves or sets the single vacard file visibility </summary>
			public bool ExportInToSingleVcard;

			/// <summary> Retrieves or sets the seperate folder creation </summary>
			public bool CreateSeperateFolderForAttachment;
			public string ShortFolderPath;

			/// <summary> Retrieves or sets the CSS Style Sheet File Path </summary>
			public string CssStyleSheetFilePath;

			/// <summary> Retrieves or sets the watermark details </summary>
			public WatermarkDetails watermarkDetails;

			/// <summary> Retrieves or sets the PDF Page Details </summary>
			public PDFSettings pdfPageDetails;
			/// <summary> Retrieves or sets the single vcard settings </summary>
			public VcardSetting vcardDetails;


			/// <summary>
			/// Stays null unless the caller supplies demo details.
			/// </summary>
			public DemoLimitaionDetails demoLimitationDetails;

			/// <summary> Retrieves or sets the export mode </summary>
			public Export_Mode ExportMode;

			/// <summary> Retrieves or sets the custodian details </summary>
			public CustodianDetails custodianDetails;

			/// <summary>
			/// Retrieves or sets the collection of property information
			/// </summary>
			public Dictionary<string,string> Properties;
			/// <summary> Retrieves or sets the attachment details</summary>
			public ArrayList AttachmentsName;
			/// <summary> Retrieves or sets the attachment extensions</summary>
			public List<string> AttachmentExtensionExcludeList;

			/// <summary> Retrieves or sets the value for creating oth parent child relationship folder </summary>
			public bool CreateMailFolder;

			/// <summary>
			/// Zero on a new instance.
			/// </summary>
			public long long_exportEntryIndex;
		}
		#endregion

	#region Printing CreateParams
	/// <summary>
	/// Adds printer target and copy count. NumberOfCopies starts at 0 unless set.
	/// </summary>
	public class CreateParamsForPrinter : CreateParams
	{
		public string PrinterName;
		public int NumberOfCopies;
	}

	#endregion

	#region CreateParamsEx

	/// <summary>
	/// Keeps its own single-vCard flag and path, separate from ExportInToSingleVcard and
	/// DestinationFolderPath in the base class.
	/// </summary>
	public class CreateParamsEx : CreateParams
	{
		public bool m_CreateSingleVCardFile = false;
		public string m_DestinationPath = null;

		/// <summary>
		/// Leaves the single-vCard flag false and the destination path null.
		/// </summary>
		public CreateParamsEx() 
		{
		}

		/// <summary>
		/// Stores both values as given, with no checks. A null or empty path passes through
		/// unchanged.
		/// </summary>
		public CreateParamsEx( bool p_SingleVCardFile, string p_DestinationPath )
		{
			m_CreateSingleVCardFile = p_SingleVCardFile;
			m_DestinationPath = p_DestinationPath;
		}
	}

	#endregion
	#region DemoLimitationDetails
	
	/// <summary>
	/// Creates an instance of DemoLimitaionDetails structure which is required for writing the
	/// watermark text while writing to the pdf format
	/// </summary>
	public class DemoLimitaionDetails
	{
		
		private string strHTMLStringToAdd;
		private bool bIsDemoVersion;
		

		public string HTMLDEMOTEXT
		{
			get
			{
				return this.strHTMLStringToAdd;
			}
			set
			{
				this.strHTMLStringToAdd = value;
			}
		}
		public bool IS_DEMO_VERSION
		{
			get
			{
				return this.bIsDemoVersion;
			}
			set
			{
				this.bIsDemoVersion = value;
			}
		}
		

	}
	#endregion
	#region WatermarkDetails

	/// <summary>
	/// Creates an instance of the WatermarkDetails structure.
	/// </summary>
	/// <remarks>Instantiate an object of this structure, and assign values to it for adding a watermark while exporting
	/// its content to HTML or TEXT format.</remarks>
	/// <example>
	/// <br>1.<u>SourcePath</u>	: Set the path of the source file, if the file is a jpg file example: C:\watermark.jpg</br>
	/// <br>2.<u>X_Coordinate</u>	: Set the left cordinate for positioning the watermark image</br>
	/// <br>3.<u>Y_Coordinate</u>	: Set the top cordinate for positioning the watermark image.</br>
	/// <br>4.<u>destinationPath</u> : Applicable only to a TEXT file, Set the full path of the destination file here.</br>
	/// <br>5.<u>ImagePath</u> <br>: Specify the image path for watermarking in case of HTML writer.</br></br>
	/// </example>
	public class WatermarkDetails
	{
		#region Watermark Details Declarations

		/// <summary> Sets or Retrieves the Source Path for the Watermark databank</summary>
		public string sourcePath;
		/// <summary> Sets or Retrieves the Desitnation path for the watermark Databank </summary>
		public string destinationPath;
		/// <summary> Sets or Retrieves the Watermark Image Path </summary>
		public string ImagePath;
		/// <summary> Sets or Retrieves the Position of the Watermark </summary>
		public Position position = Position.CENTER;
		/// <summary> Sets or Retrieves the level of Transparece of the watermark image </summary>
		public float imageOpacity;
		/// <summary> Sets or Retrieves the value for forcing that the image should fit to the screen </summary>
		public bool scaleTofit;
		/// <summary> Sets or Retrieves the Transperency X Position comes if the position option is set to Absolute Position </summary>
		public int X_Position;
		/// <summary> Sets or Retrieves the Transperency Y Position comes if the position option is set to Absolute Position </summary>
		public int Y_Position;

		#endregion
	}
	#endregion
}
