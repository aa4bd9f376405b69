#pragma warning disable 1591

namespace SelneVio.Android
{
	public partial class Resource
	{
		public partial class Boolean
		{
			// aapt resource value: 0x7f0c0000
			public const int isTablet = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int lockOrientation = 2131492865;
			
			static Boolean()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Boolean()
			{
			}
		}

		public partial class Color
		{
			// aapt resource value: 0x7f0d0000
			public const int accentColor = 2131558400;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color()
			{
			}
		}

		public partial class Dimension
		{
			// aapt resource value: 0x7f0f0000
			public const int popup_width = 2131689472;
			
			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Dimension()
			{
			}
		}

		public partial class Style
		{
			// aapt resource value: 0x7f100000
			public const int AppTheme = 2131755008;
			
			// aapt resource value: 0x7f100001
			public const int AppTheme_NoActionBar = 2131755009;
			
			// aapt resource value: 0x7f100002
			public const int AppTheme_Splash = 2131755010;
			
			// aapt resource value: 0x7f100003
			public const int PopupAnimation = 2131755011;
			
			// aapt resource value: 0x7f100004
			public const int SelectorPopupMenuStyle = 2131755012;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style()
			{
			}
		}

		public partial class Xml
		{
			// aapt resource value: 0x7f080000
			public const int file_paths = 2131230720;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Xml()
			{
			}
		}
	}
}
#pragma warning restore 1591
