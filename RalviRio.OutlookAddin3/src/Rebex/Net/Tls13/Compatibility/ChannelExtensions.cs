/*
 * Extension methods wrap an IChannel in decorators. One decorator passes send and receive straight
 * through to the inner channel. Its Dispose, DisposeAsync and ShutdownAsync skip the inner channel
 * while a shared on/off switch is on. The switch is read on every call rather than once, so
 * whoever holds it decides at cleanup time whether the inner channel is released.
 */
namespace Rebex.Net.Tls13.Compatibility
{
  using Rebex.Net.Channels;
  using Rebex.Net.Tls13.Compatibility.Handshake;
  using Rebex.Utils;
  using System;
  using System.Threading.Tasks;
  using AsyncHelpers = Rebex.AsyncHelpers;

  internal static class ChannelExtensions
  {
    /// <summary>
    /// Only the channel is null-checked; prependData goes to the decorator unchanged.
    /// </summary>
    public static IChannel WithPrependRecordDecorator(this IChannel channel, ArrayView<byte> prependData)
    {
      if (channel == null)
        throw new ArgumentNullException("channel");

      return new PrependRecordChannelDecorator(channel, prependData);
    }

    public static IChannel WithSuppressCleanupDecorator(this IChannel channel, AsyncHelpers.OnOffSwitch suppressCleanUpSwitch)
    {
      if (channel == null)
        throw new ArgumentNullException("channel");

      return new SuppressCleanUpChannelDecorator(channel, suppressCleanUpSwitch);
    }
  }

  internal class SuppressCleanUpChannelDecorator : IChannel
  {
    private readonly IChannel _innerChannel;
    private readonly AsyncHelpers.OnOffSwitch _suppressCleanupSwitch;

    public SuppressCleanUpChannelDecorator(IChannel innerChannel, AsyncHelpers.OnOffSwitch suppressCleanupSwitch)
    {
      if (innerChannel == null)
        throw new ArgumentNullException("innerChannel");

      if (suppressCleanupSwitch == null)
        throw new ArgumentNullException("suppressCleanupSwitch");

      this._innerChannel = innerChannel;
      this._suppressCleanupSwitch = suppressCleanupSwitch;
    }

    public void Dispose()
    {
      // While the switch is on, disposing the wrapper leaves the inner channel undisposed.
      if (_suppressCleanupSwitch.IsOn)
        return;

      _innerChannel.Dispose();
    }

    public Task DisposeAsync()
    {
      if (!_suppressCleanupSwitch.IsOn)
        return _innerChannel.DisposeAsync();

      // A completed task lets awaiting callers continue at once, with nothing done to the inner
      // channel.
      return Rebex.Tasks.TaskTools.CompletedTask;
    }

    public Task<int> ReceiveAsync(ArraySegment<byte> data)
    {
      return _innerChannel.ReceiveAsync(data);
    }

    public Task<int> SendAsync(ArraySegment<byte> data)
    {
      return _innerChannel.SendAsync(data);
    }

    /// <summary>
    /// Shutdown follows the same switch rule as disposal.
    /// </summary>
    public Task ShutdownAsync()
    {
      if (!_suppressCleanupSwitch.IsOn)
        return _innerChannel.ShutdownAsync();

      return Rebex.Tasks.TaskTools.CompletedTask;
    }
  }
}
