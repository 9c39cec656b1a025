using System;

namespace Rebex.OutlookMessages
{
	/// <summary>
	/// Specifies message store flags.
	/// </summary>
	/// <exclude />
	[Flags]
	internal enum StoreSupportMask
	{
		/// <summary>
		/// Each member is one distinct bit, so capabilities combine with bitwise OR. Source order
		/// does not follow bit order (0x00008000 comes before 0x00001000), so check the hex values
		/// before adding a member to avoid reusing a bit.
		/// </summary>
		STORE_ENTRYID_UNIQUE = 0x00000001,
		STORE_READONLY = 0x00000002,
		STORE_SEARCH_OK = 0x00000004,
		STORE_MODIFY_OK = 0x00000008,
		STORE_CREATE_OK = 0x00000010,
		STORE_ATTACH_OK = 0x00000020,
		STORE_OLE_OK = 0x00000040,
		STORE_SUBMIT_OK = 0x00000080,
		STORE_NOTIFY_OK = 0x00000100,
		/// <summary>
		/// Supports multi-value properties (for example the
		/// PR_CATEGORIES property).
		/// </summary>
		STORE_MV_PROPS_OK = 0x00000200,
		STORE_CATEGORIZE_OK = 0x00000400,
		/// <summary>
		/// This store supports the rich text format.
		/// </summary>
		STORE_RTF_OK = 0x00000800,
		/// <summary>
		/// This store supports returning of uncompressed RTF.
		/// </summary>
		STORE_UNCOMPRESSED_RTF = 0x00008000,
		/// <summary>
		/// This store supports restriction on contents tables; 
		/// pattern matching subclause.
		/// </summary>
		STORE_RESTRICTION_OK = 0x00001000,
		/// <summary>
		/// This store supports sorting of contents tables.
		/// </summary>
		STORE_SORT_OK = 0x00002000,
		/// <summary>
		/// This store supports HTML content.
		/// </summary>
		STORE_HTML_OK = 0x00010000,
		/// <summary>
		/// Message Store supports Unicode.
		/// </summary>
		STORE_UNICODE_OK = 0x00040000,
		/// <summary>
		/// Message Store supports ANSI APIs.
		/// </summary>
		STORE_ANSI_OK = 0x00020000,

		/// <summary>
		/// Message Store is local.
		/// </summary>
		STORE_LOCALSTORE = 0x00080000,
		STORE_ITEMPROC = 0x00200000,
		STORE_PUSHER_OK = 0x00800000,
		/// <summary>
		/// Message Store has rules support.
		/// </summary>
		STORE_RULES_OK = 0x10000000,
		/// <summary>
		/// This is a public folders store.
		/// </summary>
		STORE_PUBLIC_FOLDERS = 0x00004000
	}
}
