/*
 * Reports this machine's network identity: its IPv4 addresses, whether a server name is a
 * bracketed IPv6 literal, and its lower-case host name with domain.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Security;

internal static class NetworkAddressHelper
{
  /// <summary>
  /// Loopback comes first, then each distinct IPv4 address that matches
  /// NetworkPatterns.IPv4Address; any exception returns an empty array, without loopback.
  /// </summary>
  public static string[] GetLocalIPv4Addresses()
  {
    try
    {
      List<string> stringList = new List<string>();
      stringList.Add("127.0.0.1");
      foreach ( NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces() )
      {
        foreach ( UnicastIPAddressInformation unicastAddress in networkInterface.GetIPProperties().UnicastAddresses )
        {
          if ( unicastAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork )
          {
            string str = unicastAddress.Address.ToString();
            if (NetworkPatterns.IPv4Address.IsMatch(str) && !stringList.Contains(str))
              stringList.Add(str);
          }
        }
      }
      return stringList.ToArray();
    }
    catch
    {
      return new string[0];
    }
  }

  public static bool IsIPv6AddressEnclosedWithBrackets(string serverName)
  {
    // Checks only the first character: "[::1]" is true, while "::1", empty and null are false.
    return !string.IsNullOrEmpty(serverName) && (int) serverName[0] == (int) '[';
  }

  /// <summary>
  /// Appends the domain unless the host name already contains it, e.g. "srv" in domain "corp.local"
  /// becomes "srv.corp.local". An empty host name gives "localhost", and a SecurityException falls
  /// back to the machine name without a domain.
  /// </summary>
  public static string GetFullHostName()
  {
    string hostName;
    try
    {
      hostName = Dns.GetHostName();
      if (string.IsNullOrEmpty(hostName))
        return "localhost";
      string domainName = IPGlobalProperties.GetIPGlobalProperties()?.DomainName;
      if (!string.IsNullOrEmpty(domainName) && !hostName.Contains(domainName))
        hostName = hostName + "." + domainName;
    }
    catch (SecurityException)
    {
      hostName = Environment.MachineName;
    }
    return hostName.ToLower(CultureInfo.InvariantCulture);
  }
}
