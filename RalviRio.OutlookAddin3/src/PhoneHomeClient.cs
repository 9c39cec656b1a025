/*
 * Makes the outbound calls to the vendor sites: signed update checks, telemetry and ad banners.
 * Every call goes through Get or Post, which create an HttpWebRequest from a RalviRioUrlBuilder
 * and read the reply as UTF-8 text. Update replies are deserialized into a SignedDictionary and
 * must verify against the embedded RSA public key, or an exception is thrown. Nothing here catches
 * network errors; they reach the caller.
 */
using RalviRio.Common;
using RalviRio.Common.Types;
using RalviRio.Core;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;

internal static class PhoneHomeClient
{
  /// <summary>
  /// Forms the version segment of API paths, e.g. "api/v1/telemetry/".
  /// </summary>
  private const string PhoneHomeApiVersion = "v1";

  /// <summary>
  /// Allowed only for ServerFull, Home and ServiceProviderEdition, and only Home may pass an empty
  /// key.
  /// </summary>
  public static SignedDictionary RalviRioUpdateCheck(string productKey)
  {
    if ( AppInfo.ProductType != RalviRio.Common.Types.ProductType.ServerFull && AppInfo.ProductType != RalviRio.Common.Types.ProductType.Home && AppInfo.ProductType != RalviRio.Common.Types.ProductType.ServiceProviderEdition )
      throw new InvalidOperationException("Update check not supported for product type.");
    if ( AppInfo.ProductType != RalviRio.Common.Types.ProductType.Home && string.IsNullOrEmpty(productKey) )
      throw new ArgumentOutOfRangeException(nameof (productKey));
    // The go URL already carries product from GetFullAppName(false). Product overwrites it with
    // the true variant, since a later setter for the same name wins.
    SignedDictionary response = BinarySerializer.FromString<SignedDictionary>(Get(RalviRioUrlBuilder.CreateHomePageGo("updateinfo").ProductKey(StringUtil.Normalize(productKey)).Product(AppInfo.GetFullAppName(true))));
    if (!response.Verify("<RSAKeyValue><Modulus>wEE/vbMRmg8VokBNiFlcgoBS12eetgaXxpPYoKC+0f+yaO69/cx2QHhDwfQi9EejhL42BelQlU7LuRXNfVn/BvoWxDguCnlCr9QW91UblMH1VgswnCaF56l+eE0w0B8UkEu8gn6EzJxdTNK3s8ansR7QNv9/vPOE5jPCJTOu6WmowkU8b1NKAym7LKKSXV2MzN1tnFR+lmOE8/VQrw/O/84rVAjkcseoAess1E/fUYxWDuSf67WM9DfS4LxnbO25BlMvHLIQqWmNpqGuVHd9FRZTPwY+jU7ey4IZb4sqvi12Ljf+m37odXTMBg8LAKA3prlXkk6EwXFcZGnWZXC4vlHy3IQCn11PhsrCy/ykLyzotbe3DOyEVEUOu/l87AgoGbCTUlbJ+akM5/0g9Zh9tPv22hdtlDIJWE0vi52yTRSuA5ab8tOdYRfNJG59P/XvSGNsLuK8K6Qd5qC7dByaO7EymwFHg1RFYg968jjpripKsWzlT2hKsrqyQDotdnb7GluzrXwPees5ay4mnsVCwg+gKP2ZYKxtAlsop+DE672GJQyFTXcCcEpFOrOWNmFALeJ5ZwYHCfmHHQA6nGMI2PgS9oVXzTfTd4dlx/laqI0hlfahKJTL9L+iNAQEJyXa1CIxu6aJsspuhKnTl/3ZE1dDaORU+CNHjIlF6bOWhCc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>"))
      throw new Exception("Verification failed");
    return response;
  }

  /// <summary>
  /// Only Server and ServiceProviderEdition may ask about the web client, and both arguments are
  /// required.
  /// </summary>
  public static SignedDictionary RalviRioUpdateCheckWebClient(
    string productVersion,
    string productKey)
  {
    if ( !EnumExtensions.In<RalviRio.Common.Types.ProductType>(AppInfo.ProductType, new RalviRio.Common.Types.ProductType[] { RalviRio.Common.Types.ProductType.Server, RalviRio.Common.Types.ProductType.ServiceProviderEdition }) )
      throw new InvalidOperationException("Update check not supported for product type.");
    if (string.IsNullOrEmpty(productVersion))
      throw new ArgumentOutOfRangeException(nameof (productVersion));
    if (string.IsNullOrEmpty(productKey))
      throw new ArgumentOutOfRangeException(nameof (productKey));
    // Product and product-version are overwritten, so the query describes the web client at
    // productVersion, not this application.
    SignedDictionary response = BinarySerializer.FromString<SignedDictionary>(Get(RalviRioUrlBuilder.CreateHomePageGo("updateinfo").ProductKey(StringUtil.Normalize(productKey)).Product(ProductNames.FromProductType(RalviRio.Common.Types.ProductType.WebClient, false)).ProductVersion(productVersion)));
    if (!response.Verify("<RSAKeyValue><Modulus>wEE/vbMRmg8VokBNiFlcgoBS12eetgaXxpPYoKC+0f+yaO69/cx2QHhDwfQi9EejhL42BelQlU7LuRXNfVn/BvoWxDguCnlCr9QW91UblMH1VgswnCaF56l+eE0w0B8UkEu8gn6EzJxdTNK3s8ansR7QNv9/vPOE5jPCJTOu6WmowkU8b1NKAym7LKKSXV2MzN1tnFR+lmOE8/VQrw/O/84rVAjkcseoAess1E/fUYxWDuSf67WM9DfS4LxnbO25BlMvHLIQqWmNpqGuVHd9FRZTPwY+jU7ey4IZb4sqvi12Ljf+m37odXTMBg8LAKA3prlXkk6EwXFcZGnWZXC4vlHy3IQCn11PhsrCy/ykLyzotbe3DOyEVEUOu/l87AgoGbCTUlbJ+akM5/0g9Zh9tPv22hdtlDIJWE0vi52yTRSuA5ab8tOdYRfNJG59P/XvSGNsLuK8K6Qd5qC7dByaO7EymwFHg1RFYg968jjpripKsWzlT2hKsrqyQDotdnb7GluzrXwPees5ay4mnsVCwg+gKP2ZYKxtAlsop+DE672GJQyFTXcCcEpFOrOWNmFALeJ5ZwYHCfmHHQA6nGMI2PgS9oVXzTfTd4dlx/laqI0hlfahKJTL9L+iNAQEJyXa1CIxu6aJsspuhKnTl/3ZE1dDaORU+CNHjIlF6bOWhCc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>"))
      throw new Exception("Verification failed");
    return response;
  }

  /// <summary>
  /// Posts data as UTF-8 JSON to the telemetry API with only lang in the query; the reply text is
  /// discarded.
  /// </summary>
  public static void SendTelemetry(string data)
  {
      if (data == null)
        throw new ArgumentNullException(nameof (data));
      byte[] content = Encoding.UTF8.GetBytes(data);
      RalviRioUrlBuilder url = RalviRioUrlBuilder.CreateApi(PhoneHomeApiVersion, "telemetry/").Language(Thread.CurrentThread.CurrentUICulture.Name);
      DebugLog.Info("Sending telemetry to " + url.ToUrlString() + " ...");
      PhoneHomeClient.Post(url, "application/json", content);
  }

  /// <summary>
  /// The URL carries only lang and target, with no product details, and the reply is deserialized
  /// into an array.
  /// </summary>
  public static LinkPreview[] DownloadHomeAdvertisements()
  {
    return BinarySerializer.FromString<LinkPreview[]>(PhoneHomeClient.Get(RalviRioUrlBuilder.CreateHomePageGoWithLanguage("home-ad-banner")));
  }

  /// <summary>
  /// Decodes as UTF-8 and ignores any charset the response header declares.
  /// </summary>
  private static string ReadResponse(WebResponse response)
  {
    using ( Stream responseStream = response.GetResponseStream() )
    {
      using ( StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8) )
        return streamReader.ReadToEnd();
    }
  }

  public static string Get(RalviRioUrlBuilder url)
  {
    using ( WebResponse response = PhoneHomeClient.CreateWebRequest(url, "GET").GetResponse() )
      return PhoneHomeClient.ReadResponse(response);
  }

  /// <summary>
  /// A null content is sent as an empty body with ContentLength 0. ContentLength must be set before
  /// GetRequestStream, because HttpWebRequest refuses later changes.
  /// </summary>
  public static string Post(
    RalviRioUrlBuilder url,
    string contentType,
    byte[] content)
  {
    if (content == null)
        content = new byte[0];
      WebRequest webRequest = PhoneHomeClient.CreateWebRequest(url, "POST");
      webRequest.ContentType = contentType;
      webRequest.ContentLength = (long) content.Length;
      using ( Stream requestStream = webRequest.GetRequestStream() )
        requestStream.Write(content, 0, content.Length);
      using ( WebResponse response = webRequest.GetResponse() )
        return PhoneHomeClient.ReadResponse(response);
  }

  /// <summary>
  /// No timeouts are set, so the HttpWebRequest defaults apply to every Get and Post.
  /// </summary>
  private static WebRequest CreateWebRequest(RalviRioUrlBuilder url, string method)
  {
    HttpWebRequest webRequest = WebRequest.CreateHttp(new Uri(url.ToUrlString()));
    webRequest.Method = method;
    return webRequest;
  }
}
