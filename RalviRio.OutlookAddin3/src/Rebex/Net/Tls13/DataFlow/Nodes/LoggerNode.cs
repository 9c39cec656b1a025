/*
 * Builds a logging sink that writes each transformed object with the connection and request ids at
 * Insane level, and adds the data flow history when the context has one. It returns at once when
 * logging is off.
 */
namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    using System;
    using System.Threading.Tasks;
    using Rebex.Net.DataFlow;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Tasks;

    /// <summary>
    /// Logger node, serve for logging transformed data.
    /// </summary>
    internal static class LoggerNode
    {
        public static Func<object, IDataFlowContext, Task> CreateLogInputDataFunc(ILog log)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            return (transformedObj, context) =>
                   {
                       // When the log is off, the formatting delegates below are skipped entirely.
                       if (log.Level == LogLevel.Off)
                       {
                           return TaskTools.CompletedTask;
                       }

                       log.Write(LogLevel.Insane, "TLS",
                                 () =>
                                 StringUtil.Format("Connection Id: {0}; Request Id: {1}; Transformed Object: {2}.", context.ConnectionId,
                                               context.Request.Id, transformedObj.NullAwareToString()));

                       if (context.HasHistory)
                       {
                           // The history dump is requested only when the context reports it has
                           // history.
                           log.Write(LogLevel.Insane, "TLS", () => StringUtil.Format("Data flow history:\n{0}", context.DumpDataFlowHistory()));
                       }

                       return TaskTools.CompletedTask;
                   };
        }
    }
}
