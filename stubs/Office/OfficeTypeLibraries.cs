// Stands in for the Office type libraries (Microsoft.Office.Core, Microsoft.Office.Interop.Outlook,
// stdole) that the add-in framework names. There is no COM on this machine: these are the
// interfaces the framework's built code calls, with only the members it calls; the stand-in host
// implements them.
namespace Microsoft.Office.Core
{
}

namespace Microsoft.Office.Interop.Outlook
{
}

namespace stdole
{
}
