/*
 * Lists credential kinds; None is 0 and so is the default value.
 */
namespace RalviRio.Common.Types
{
    public enum CredentialType
    {
        None,
        Office365_Modern
    }
}
