/*
 * Selects whether dates are written in ISO or Microsoft date format.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum DateFormatHandling
  {
    IsoDateFormat,
    MicrosoftDateFormat
  }
}
