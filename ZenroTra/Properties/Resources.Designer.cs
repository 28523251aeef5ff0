namespace ZenroTra.Properties;

using System.Drawing;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Globalization;
using System.Resources;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

[CompilerGenerated]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[DebuggerNonUserCode]
internal class Resources {
	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal Resources() { }

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static ResourceManager ResourceManager {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			if (object.ReferenceEquals(resourceMan, null)) {
				ResourceManager val = new ResourceManager("ZenroTra.Properties.Resources", typeof(Resources).Assembly);
				resourceMan = val;
			}
			return resourceMan;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static CultureInfo Culture {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return resourceCulture;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set {
			resourceCulture = value;
		}
	}

	internal static Bitmap _350 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("350", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap About {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("About", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap add_icon {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("add-icon", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap alert32 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("alert32", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap back {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("back", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap back3 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("back3", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap buy {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("buy", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap cal16 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("cal16", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap Calendar16 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("Calendar16", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap calender {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("calender", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap calender1 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("calender1", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap calNew {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("calNew", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap cancel {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("cancel", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap cancel1 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("cancel1", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap Complete {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("Complete", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap contactNew {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("contactNew", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap contacts {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("contacts", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap email {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("email", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap email1 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("email1", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap email2 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("email2", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap email3 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("email3", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap emailsNew {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("emailsNew", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap FirstStep {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("FirstStep", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap FirstStep1 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("FirstStep1", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap FourthStep {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("FourthStep", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap help_blue {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("help-blue", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap helpp {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("helpp", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap helppnew {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("helppnew", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap iconfinder_icon_plus_circle_2867932 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("iconfinder_icon-plus-circle_2867932", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap iconfinder_icon_plus_circle_2867932__1_ {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("iconfinder_icon-plus-circle_2867932 (1)", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap Info {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("Info", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap Information {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("Information", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap journal {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("journal", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap journalNew {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("journalNew", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap key16 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("key16", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap m_exit {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("m_exit", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap m_export_pst {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("m_export-pst", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap m_home {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("m_home", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap m_suport_F_online1 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("m_suport-F-online1", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap MAINICON {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("MAINICON", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap minus {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("minus", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap minus__1_ {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("minus (1)", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap panelBack {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("panelBack", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap plus {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("plus", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap plus1 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("plus1", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap processing {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("processing", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap Processing_bar {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("Processing_bar", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap Processing_bar1 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("Processing_bar1", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap SecondStep {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("SecondStep", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap sectionheader {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("sectionheader", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap splash_mail_migration_wizard {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("splash-mail-migration-wizard", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap Step_2 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("Step_2", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap Step_3 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("Step_3", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap support {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("support", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Icon prinovex {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("prinovex", resourceCulture);
			return (Icon)obj;
		}
	}

	internal static Bitmap prinovex1 {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("prinovex1", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap task {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("task", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap taskNew {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("taskNew", resourceCulture);
			return (Bitmap)obj;
		}
	}

	internal static Bitmap ThirdStep {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			object obj = ResourceManager.GetObject("ThirdStep", resourceCulture);
			return (Bitmap)obj;
		}
	}
}
