/*
 * Distinguishes POP3 from IMAP servers; Pop3 is 0 and Imap is 1.
 */
namespace RalviRio.Common.Types.AutoConfig
{
	enum ThunderbirdServerType { Pop3, Imap }
}
