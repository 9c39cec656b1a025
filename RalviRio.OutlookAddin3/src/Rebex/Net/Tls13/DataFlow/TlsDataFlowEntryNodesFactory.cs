/*
 * Builds and wires the node graph that runs one TLS 1.3 client connection over a lower-layer
 * channel, and returns the nodes through which callers drive it. Incoming bytes go from the
 * channel read through record deserialization and validation. From there they split into
 * handshake, alert, application-data and change-cipher-spec branches, and each branch ends at a
 * shared channel node. Outgoing data goes from that node through record serialization, the channel
 * write and an error handler back into the channel node. Serializers and the handshake state
 * factory live in fields and are reused by every flow this factory creates. Disposing the factory
 * disposes the state factory and makes later CreateTlsDataFlow calls throw.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rebex.Net.DataFlow;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.AlertProtocol.Processors;
using Rebex.Net.Tls13.Compatibility.DataFlow;
using Rebex.Net.Tls13.DataFlow.Nodes;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Net.Tls13.RecordProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;


namespace Rebex.Net.Tls13.DataFlow
{
	/// <summary>
	/// Creates one independent data-flow graph per call and shares only its field collaborators
	/// between those graphs, so the collaborators are used by many connections at once.
	/// </summary>
	internal class TlsDataFlowEntryNodesFactory : ITlsDataFlowEntryNodesFactory, IDisposableAsync
	{
		private readonly AlertDeserializer _alertDeserializer;

		private readonly AlertSerializer _alertSerializer;

		/// <summary>
		/// Shared by every flow and by DoDisposeAsync, which disposes it; flows created earlier
		/// still hold initial states made by it.
		/// </summary>
		private readonly IHandshakeConnectionStateFactory _handshakeConnectionStateFactory;
		private readonly IHandshakeMessageDeserializer _handshakeMessageDeserializer;

		/// <summary>
		/// Passed to every handshake processing node to describe the allowed state transitions; one
		/// instance serves all connections.
		/// </summary>
		private readonly IHandshakeStateMachineDescriptor _handshakeStateMachineDescriptor;

		private readonly RecordDeserializer _recordDeserializer;
		private readonly RecordSerializer _recordSerializer;
		/// <summary>
		/// Set only after DoDisposeAsync finishes, so a failing dispose leaves the factory usable.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// Collaborators are built once here rather than per connection; only the state factory
		/// comes from the caller, and a null one is rejected.
		/// </summary>
		public TlsDataFlowEntryNodesFactory(IHandshakeConnectionStateFactory handshakeConnectionStateFactory)
		{
			if(handshakeConnectionStateFactory == null) throw new ArgumentNullException("handshakeConnectionStateFactory");

			_recordSerializer = new RecordSerializer();
			_recordDeserializer = new RecordDeserializer();
			_handshakeConnectionStateFactory = handshakeConnectionStateFactory;
			_handshakeMessageDeserializer = createHandshakeDeserializer();
			_alertDeserializer = new AlertDeserializer();
			_alertSerializer = new AlertSerializer();
			_handshakeStateMachineDescriptor = new HandshakeStateMachineDescriptor();
		}

		/// <summary>
		/// Expression-bodied, so it reads the static field at call time. Disposing this shared
		/// instance makes every later CreateTlsDataFlow call on Default throw.
		/// </summary>
		public static ITlsDataFlowEntryNodesFactory Default => _default;

		private static readonly ITlsDataFlowEntryNodesFactory _default = new TlsDataFlowEntryNodesFactory(new HandshakeConnectionStateFactory());


		#region Implementation of ITlsDataFlowEntryNodesFactory

		/// <summary>
		/// Nodes are built first, then connected, and only then started. Nothing runs until
		/// encryptAndAuthenticateNode.Start at the end, so every node and every captured variable
		/// must be set before that call.
		/// </summary>
		public TlsDataFlowEntryNodes CreateTlsDataFlow(Channels.IChannel lowerLayerChannel, int tlsConnectionId, ILog log, Tls13ChannelSettings channelSettings)
		{
			// Runs before the argument checks, so a disposed factory throws its disposed exception
			// even when the arguments are null.
			ThrowIfDisposed();

			if(lowerLayerChannel == null) throw new ArgumentNullException("lowerLayerChannel");
			if(log == null) throw new ArgumentNullException("log");
			if(channelSettings == null) throw new ArgumentNullException("channelSettings");

			// Fixes the connection id, the "TLS 1.3" label and the log in DataFlowContext.Create,
			// leaving a function that needs only the request to build a context.
			Func<IDataRequest, IDataFlowContext> buildDataFlowContext =
				new Func<int, string, ILog, IDataRequest, IDataFlowContext>(DataFlowContext.Create).Apply(tlsConnectionId).Apply("TLS 1.3").Apply(log);

			IDataFlowInputOutputNode<object, Unit> logInput = DataFlowNodeFactory.CreateActionNode(
				LoggerNode.CreateLogInputDataFunc(log),
				DataFlowNodeCompletionStrategy.Fast);
			logInput.Name = "Logger";

			// The flow always starts from a client initial state; nothing here builds a server
			// side.
			IHandshakeConnectionState initialState = _handshakeConnectionStateFactory.CreateClientInitialState(tlsConnectionId, log);

			IDataFlowInputOutputNode<Tls13Result<ReceiveDataRequest>, Tls13Result<ArrayView<byte>>> incomingReceiveNode = TlsDataFlowNodeFactory.CreateTlsTransformNode(
				ReceiveRawDataNode.ReceiveDataFunc(lowerLayerChannel));
			incomingReceiveNode.Name = "Receive_Channel";

			// A second entry into the record deserializer beside the raw channel read. It is
			// handed to the channel node as its receive entry and is also where handshake
			// fragments needing more data loop back.
			IDataFlowInputOutputNode<Tls13Result<ReceiveDataRequest>, Tls13Result<ArrayView<byte>>> incomingReceiveProxyNode = TlsDataFlowNodeFactory.CreateTlsTransformNode(
				ReceiveProxyNode.InitProcessRecordFragmentsFunc());
			incomingReceiveProxyNode.Name = "Receive_proxy";

			IDataFlowInputOutputNode<Tls13Result<SendDataRequest>, Tls13Result<int>> outgoingSendNode = TlsDataFlowNodeFactory.CreateTlsTransformNode(
				SendRawDataNode.SendRawDataFunc(lowerLayerChannel));
			outgoingSendNode.Name = "Send_Channel";

			IDataFlowInputOutputNode<Tls13Result<SendDataRequest>, Tls13Result<SendDataRequest>> outgoingSendRecordSerializerNode =
				TlsDataFlowNodeFactory.CreateTlsTransformNode(
					RecordSerializerNode.SerializeRecordFunc(_recordSerializer, channelSettings, log));
			outgoingSendRecordSerializerNode.Name = "Record_Serializer";

			IDataFlowInputOutputNode<Tls13Result<ArrayView<byte>>, Tls13Result<DeserializeRecordResult>> incomingRecordDeserializerNode =
				TlsDataFlowNodeFactory.CreateTlsTransformNode(
					RecordDeserializerNode.ParseRecordFunc(_recordDeserializer, log));
			incomingRecordDeserializerNode.Name = "Record_Deserializer";

			// Turns a deserialize result that needs more bytes into a new receive request. Its
			// output goes to incomingReceiveNode, which reads the channel again.
			IDataFlowInputOutputNode<Tls13Result<DeserializeRecordResult>, Tls13Result<ReceiveDataRequest>> incomingFragmentReceiveNode =
				TlsDataFlowNodeFactory.CreateTlsTransformNode(
					ReceiveMoreDataNode.InitReceiveMoreDataFunc(), ReceiveMoreDataNode.CanAcceptDeserializeResultFunc);
			incomingFragmentReceiveNode.Name = "Record_Fragment";

            // Both locals start null and are captured by lambdas created below, which read them
            // only when invoked. They are assigned later in this method and must be set before
            // Start runs.
            Task dataFlowCompletedTask = null;
            HandshakeController handshakeController = null;

			// The lazy node resolves handshakeController when the error handler fires rather than
			// now, when it is still null.
			Func<Tls13Error, IDataFlowContext, Task> dataFlowChannelErrorHandler =
				createDataFlowChannelErrorHandler(log).Apply(DataFlowNodeFactory.CreateLazyNode<Tls13Result<HandshakeTransitionResult>, Unit>(() => handshakeController));

			// Central node shared by both directions: it receives through the proxy node, sends
			// through the record serializer, and reports completion through the captured
			// dataFlowCompletedTask. All incoming branches end at its DataFlowNode.
			var encryptAndAuthenticateNode = TlsDataFlowNodeFactory.CreateTlsDataFlowChannelNode(
				new TlsDataFlowChannelData(tlsConnectionId, incomingReceiveProxyNode, outgoingSendRecordSerializerNode, logInput,
										   () => dataFlowCompletedTask,
										   buildDataFlowContext,
										   dataFlowChannelErrorHandler,
										   channelSettings, log));

			IDataFlowInputOutputNode<Tls13Result<HandshakeMessageBase>, Tls13Result<HandshakeTransitionResult>> incomingHandshakeMessageProcessingNode =
				TlsDataFlowNodeFactory.CreateTlsTransformNode(
					HandshakeProcessMessageNode.ProcessMessageFunc(
						initialState,
						_handshakeConnectionStateFactory,
						_handshakeStateMachineDescriptor),
					HandshakeProcessMessageNode.CanAccept);

			incomingHandshakeMessageProcessingNode.Name = "Process_Handshake_Message";

			// Assigning here fills the variable the lazy node and the record validator lambda
			// captured above.
			handshakeController = TlsDataFlowNodeFactory.CreateHandshakeControllerNode(
				encryptAndAuthenticateNode,
				incomingHandshakeMessageProcessingNode);
			
			IDataFlowInputOutputNode<Tls13Result<Alert>, Tls13Result<IChannelMessage>> alertDataToChannelMessageTransformNode =
				TlsDataFlowNodeFactory.CreateTlsTransformNode(
					CreateChannelDataReceivedMessageNode.ChannelDataReceivedMessageFromAlertFunc());

			alertDataToChannelMessageTransformNode.Name = "AlertData2ChannelMessage";

			IDataFlowInputOutputNode<Tls13Result<DeserializeRecordResult>, Tls13Result<Alert>> incomingAlertDeserializeNode =
				TlsDataFlowNodeFactory.CreateTlsTransformNode(
					AlertNode.DeserializeAlertFunc(_alertDeserializer, log),
					AlertNode.CanAcceptFunc);
			incomingAlertDeserializeNode.Name = "Alert_Deserializer";

			IDataFlowInputOutputNode<Tls13Result<DeserializeRecordResult>, Tls13Result<IChannelMessage>>
				applicationDataToChannelMessageTransformNode =
					TlsDataFlowNodeFactory.CreateTlsTransformNode(
						CreateChannelDataReceivedMessageNode.ChannelDataReceivedMessageFromApplicationDataFunc(),
						CreateChannelDataReceivedMessageNode.CanAcceptAppDataFunc);
			applicationDataToChannelMessageTransformNode.Name = "AppData2ChannelMessage";

			IDataFlowInputOutputNode<Tls13Result<HandshakeMessageBase>, Tls13Result<ReceiveDataRequest>>
				incomingHandshakeReceiveNode = TlsDataFlowNodeFactory.CreateTlsTransformNode(
						ReceiveMoreDataNode.InitReceiveMoreDataForHandshakeFunc(),
						ReceiveMoreDataNode.CanAcceptHandshakeMessageFunc);
			incomingHandshakeReceiveNode.Name = "Handshake_Fragment";

			IDataFlowInputOutputNode<Tls13Result<DeserializeRecordResult>, Tls13Result<HandshakeMessageBase>>
				handshakeMessageDeserializerNode = TlsDataFlowNodeFactory.CreateTlsTransformNode(
					HandshakeDeserializerNode.DeserializeFunc(_handshakeMessageDeserializer, log), HandshakeDeserializerNode.CanAcceptFunc);
			handshakeMessageDeserializerNode.Name = "Handshake_Deserializer";

			IDataFlowInputOutputNode<Tls13Result<HandshakeTransitionResult>, Tls13Result<HandshakeTransitionResult>>
				handshakeTransitionResultSender = TlsDataFlowNodeFactory.CreateTlsTransformNode(
					HandshakeSendMessageNode.SendMessagesFunc(encryptAndAuthenticateNode));
			handshakeTransitionResultSender.Name = "Send_Handshake_Message";

			IDataFlowInputOutputNode<Tls13Result<HandshakeTransitionResult>, Tls13Result<IChannelMessage>>
				handshakeTransitionResultToChannelMessageTransform = TlsDataFlowNodeFactory.CreateTlsTransformNode(
					CreateChannelDataReceivedMessageNode
						.ChannelDataReceivedMessageFromHandshakeTransitionResultFunc());
			handshakeTransitionResultToChannelMessageTransform.Name = "Handshake2ChannelMessage";

			// Gets the handshake task lazily because the controller did not exist when the node
			// builders were chosen; the task is read while records are validated, after Start.
			IDataFlowInputOutputNode<Tls13Result<DeserializeRecordResult>, Tls13Result<DeserializeRecordResult>> fragmentedRecordDataValidatorNode =
				TlsDataFlowNodeFactory.CreateTlsTransformNode(
					RecordValidatorNode.CreateCheckFullRecordFunc(() => handshakeController.HandshakeTask),
					RecordValidatorNode.CanAcceptFullRecord);
			fragmentedRecordDataValidatorNode.Name = "Validate_Full_Record";

			IDataFlowInputOutputNode<Tls13Result<DeserializeRecordResult>, Tls13Result<DeserializeRecordResult>> fragmentedHandshakeValidatorNode =
				TlsDataFlowNodeFactory.CreateTlsTransformNode(
					RecordValidatorNode.CreateCheckRecordFragmentFunc(),
					RecordValidatorNode.CanAcceptRecordFragment);
			fragmentedHandshakeValidatorNode.Name = "Validate_Record_Fragment";

			// All four error handlers are named "Error_Handler" and share the channel node, error
			// handler and alert serializer; they differ only in the result type they pass on.
			IDataFlowInputOutputNode<Tls13Result<Alert>, Tls13Result<Alert>> outgoingChannelAlertHandler =
				DataFlowNodeFactory.CreateTransformNode(
					ProcessTls13ErrorNode.ProcessErrorFunc<Alert>(encryptAndAuthenticateNode, dataFlowChannelErrorHandler,
																  _alertSerializer, log),
					DataFlowNodeCompletionStrategy.Fast);
			outgoingChannelAlertHandler.Name = "Error_Handler";

			IDataFlowInputOutputNode<Tls13Result<HandshakeTransitionResult>, Tls13Result<HandshakeTransitionResult>> outgoingChannelHandshakeHandler =
				DataFlowNodeFactory.CreateTransformNode(
					ProcessTls13ErrorNode.ProcessErrorFunc<HandshakeTransitionResult>(
						encryptAndAuthenticateNode, dataFlowChannelErrorHandler, _alertSerializer, log),
					DataFlowNodeCompletionStrategy.Fast);
			outgoingChannelHandshakeHandler.Name = "Error_Handler";

			// Unlike the other handlers, this one has a filter: it accepts errors, or full records
			// whose content type is application data. Other successful results are left to the
			// validator's other successors, such as the handshake, alert and change-cipher-spec
			// branches.
			IDataFlowInputOutputNode<Tls13Result<DeserializeRecordResult>, Tls13Result<DeserializeRecordResult>> incomingChannelAlertHandler =
				DataFlowNodeFactory.CreateTransformNode(
					ProcessTls13ErrorNode.ProcessErrorFunc<DeserializeRecordResult>(
						encryptAndAuthenticateNode, dataFlowChannelErrorHandler, _alertSerializer, log),
					DataFlowNodeCompletionStrategy.Fast,
					(tls13Result, context) => tls13Result.HasError
						|| (tls13Result.Value.ContentType == ContentType.ApplicationData && tls13Result.Value.Type == DeserializeResultType.FullRecord));
			incomingChannelAlertHandler.Name = "Error_Handler";

			IDataFlowInputOutputNode<Tls13Result<int>, Tls13Result<int>> outgoingDataTrasferNodeErrorHandler =
				DataFlowNodeFactory.CreateTransformNode(
					ProcessTls13ErrorNode.ProcessErrorFunc<int>(encryptAndAuthenticateNode, dataFlowChannelErrorHandler, _alertSerializer, log),
					DataFlowNodeCompletionStrategy.Fast);
			outgoingDataTrasferNodeErrorHandler.Name = "Error_Handler";

			// Its output is fed back into the record deserializer, so after a change-cipher-spec
			// record the next record is parsed again.
			IDataFlowInputOutputNode<Tls13Result<DeserializeRecordResult>, Tls13Result<ArrayView<byte>>> changeCipherSpecTransformNode =
				TlsDataFlowNodeFactory.CreateTlsTransformNode(
					ChangeCipherSpecNode.InitProcessNextRecord(log), ChangeCipherSpecNode.CanAccept);

			changeCipherSpecTransformNode.Name = "ChangeCipherSpecNode (Compatibility layer)";

			// One DowngradeState object links the two downgrade nodes. The receive node sits
			// between the handshake deserializer and message processing, and the send node sits
			// between processing and the handshake sender, so what one records the other can see.
			var tlsDowngradeState = new DowngradeState();
			// Filtered by HandshakeProcessMessageNode.CanAccept, the same test the processing node
			// behind it uses.
			var tlsDowngradeReceiveNode = TlsDataFlowNodeFactory.CreateTlsTransformNode(
				TlsVersionDowngradeNode.TlsDowngradeRequiredReceive(tlsDowngradeState),
				HandshakeProcessMessageNode.CanAccept);

			var tlsDowngradeSendNode = TlsDataFlowNodeFactory.CreateTlsTransformNode(
				TlsVersionDowngradeNode.TlsDowngradeRequiredSend(tlsDowngradeState));

			tlsDowngradeReceiveNode.Name = "DowngradeTls";
			tlsDowngradeSendNode.Name = "DowngradeTls";

			IDataFlowInputOutputNode<Tls13Result<int>, Tls13Result<IChannelMessage>>
				outgoingWrittenDataToChannelMessageNode = TlsDataFlowNodeFactory.CreateTlsTransformNode(CreateChannelDataSendNode.CreateChannelDataSendMessageFunc(log));

			outgoingWrittenDataToChannelMessageNode.Name = "CreateDataChannelSendNMessage";

			// Hooks the raw send result to its error handler; the rest of the send chain is wired
			// further down.
			outgoingSendNode.ConnectToNode(outgoingDataTrasferNodeErrorHandler);

			// Completes when the controller, the three incoming message transforms, the
			// send-result transform and the logger have all completed. It must be assigned before
			// Start, because the channel node reads it through the closure.
			dataFlowCompletedTask = TaskTools.WhenAll(
                    handshakeController.Completed, alertDataToChannelMessageTransformNode.Completed,
					applicationDataToChannelMessageTransformNode.Completed,
					handshakeTransitionResultToChannelMessageTransform.Completed,
                    outgoingWrittenDataToChannelMessageNode.Completed, logInput.Completed);

			// Connect Receive Nodes
			incomingReceiveProxyNode.ConnectToNode(incomingRecordDeserializerNode);
			// Both the raw channel read and the proxy feed the same deserializer, so fresh and
			// re-driven data take the same path.
			incomingReceiveNode.ConnectToNode(incomingRecordDeserializerNode);
			// Every deserialize result is offered to both validators, which tell full records from
			// record fragments by their accept filters.
			incomingRecordDeserializerNode.ConnectToNode(fragmentedRecordDataValidatorNode);
			incomingRecordDeserializerNode.ConnectToNode(fragmentedHandshakeValidatorNode);

			// validator needs to route the traffic
			fragmentedRecordDataValidatorNode.ConnectToNode(handshakeMessageDeserializerNode);
			fragmentedRecordDataValidatorNode.ConnectToNode(incomingChannelAlertHandler);
			fragmentedRecordDataValidatorNode.ConnectToNode(incomingAlertDeserializeNode);
			fragmentedRecordDataValidatorNode.ConnectToNode(changeCipherSpecTransformNode);
			fragmentedRecordDataValidatorNode.ConnectToNode(incomingFragmentReceiveNode);

			fragmentedHandshakeValidatorNode.ConnectToNode(incomingFragmentReceiveNode);
			fragmentedHandshakeValidatorNode.ConnectToNode(handshakeMessageDeserializerNode);
			fragmentedHandshakeValidatorNode.ConnectToNode(incomingChannelAlertHandler);
			fragmentedHandshakeValidatorNode.ConnectToNode(incomingAlertDeserializeNode);
			fragmentedHandshakeValidatorNode.ConnectToNode(changeCipherSpecTransformNode);

			changeCipherSpecTransformNode.ConnectToNode(incomingRecordDeserializerNode);

			incomingChannelAlertHandler.ConnectToNode(applicationDataToChannelMessageTransformNode);
			// Closes the receive loop: a record that needs more bytes causes another read from the
			// lower channel.
			incomingFragmentReceiveNode.ConnectToNode(incomingReceiveNode);

			handshakeMessageDeserializerNode.ConnectToNode(incomingHandshakeReceiveNode);
			handshakeMessageDeserializerNode.ConnectToNode(tlsDowngradeReceiveNode);
			tlsDowngradeReceiveNode.ConnectToNode(incomingHandshakeMessageProcessingNode);
			// Handshake messages still needing data re-enter through the proxy node, not the raw
			// channel node.
			incomingHandshakeReceiveNode.ConnectToNode(incomingReceiveProxyNode);
			incomingHandshakeMessageProcessingNode.ConnectToNode(tlsDowngradeSendNode);
			tlsDowngradeSendNode.ConnectToNode(handshakeTransitionResultSender);

			// Handle any error generated 
			outgoingChannelHandshakeHandler.ConnectToNode(handshakeTransitionResultToChannelMessageTransform);
			// Each processed handshake result goes both to the channel-message transform and to
			// the handshake controller.
			outgoingChannelHandshakeHandler.ConnectToNode(handshakeController);
			handshakeTransitionResultSender.ConnectToNode(outgoingChannelHandshakeHandler);
			incomingAlertDeserializeNode.ConnectToNode(outgoingChannelAlertHandler);
			outgoingChannelAlertHandler.ConnectToNode(alertDataToChannelMessageTransformNode);
			// Alerts, application data and handshake results all end at the channel node as
			// channel messages.
			alertDataToChannelMessageTransformNode.ConnectToNode(encryptAndAuthenticateNode.DataFlowNode);
			applicationDataToChannelMessageTransformNode.ConnectToNode(encryptAndAuthenticateNode.DataFlowNode);
			handshakeTransitionResultToChannelMessageTransform.ConnectToNode(encryptAndAuthenticateNode.DataFlowNode);

			// Send data
			outgoingSendRecordSerializerNode.ConnectToNode(outgoingSendNode);
			outgoingDataTrasferNodeErrorHandler.ConnectToNode(outgoingWrittenDataToChannelMessageNode);
			outgoingWrittenDataToChannelMessageNode.ConnectToNode(encryptAndAuthenticateNode.DataFlowNode);

			// The channel node fills both of the first two slots, and the controller the third.
			var result = new TlsDataFlowEntryNodes(encryptAndAuthenticateNode, encryptAndAuthenticateNode, handshakeController);
			// Started only after every connection and every captured variable is in place, so no
			// data reaches a partly wired graph.
			encryptAndAuthenticateNode.Start();
			return result;
		}

		/// <summary>
		/// The flag is set only after the awaited dispose succeeds.
		/// </summary>
		public async Task DisposeAsync()
		{
			await DoDisposeAsync().ConfigureAwait(false);

			_disposed = true;
		}
		#endregion



		/// <summary>
		/// Virtual hook for derived factories; the base disposes the shared state factory and
		/// finishes synchronously.
		/// </summary>
		protected virtual Task DoDisposeAsync()
		{
			_handshakeConnectionStateFactory.Dispose();
			return TaskTools.CompletedTask;
		}

		/// <summary>
		/// Curried: given the controller's input node, it returns a handler that forwards each TLS
		/// error with its context to that node. Exceptions caught by the guard are logged at
		/// verbose level and swallowed by returning a completed task, so a failing controller
		/// cannot fail the error path itself.
		/// </summary>
		private static Func<IDataFlowInputNode<Tls13Result<HandshakeTransitionResult>>, Func<Tls13Error, IDataFlowContext, Task>>
		createDataFlowChannelErrorHandler(ILog log)
		{
			return handshakeController => (error, context) =>
				FuncUtils.WithTaskExceptionGuard(
					() => handshakeController.AcceptInputAsync(error, context),
					ex =>
					{
						LogExtensions.WriteFormat(log, LogLevel.Verbose, "TLS",
							"HandshakeController - Exception while handling error: {0}", ex);
						return TaskTools.CompletedTask;
					});
		}

		/// <summary>
		/// Builds a selector over a concurrent map from handshake message type to deserializer,
		/// with ten entries. All deserializers and the selector share one ExtensionMessagesRules
		/// instance.
		/// </summary>
		private static IHandshakeMessageDeserializer createHandshakeDeserializer()
		{
			ExtensionMessagesRules rules = new ExtensionMessagesRules();
			return new HandshakeMessageDeserializerSelector(new ConcurrentDictionary<HandshakeMessageType, IHandshakeMessageDeserializer>(new Dictionary<HandshakeMessageType, IHandshakeMessageDeserializer>
			{
				{HandshakeMessageType.CertificateType, new CertificateDeserializer(rules)},
				{HandshakeMessageType.CertificateRequestType, new CertificateRequestDeserializer(rules)},
				{HandshakeMessageType.CertificateVerify, new CertificateVerifyDeserializer(rules)},
				{HandshakeMessageType.ClientHello, new ClientHelloDeserializer(rules)},
				{HandshakeMessageType.ServerHello, new ServerHelloDeserializer(rules)},
				{HandshakeMessageType.EncryptedExtensions, new EncryptedExtensionsDeserializer(rules)},
				{HandshakeMessageType.EndOfEarlyData, new EndOfEarlyDataDeserializer(rules)},
				{HandshakeMessageType.Finished, new FinishedDeserializer(rules)},
				{HandshakeMessageType.KeyUpdate, new KeyUpdateDeserializer(rules)},
				{HandshakeMessageType.NewSessionTicket, new NewSessionTicketDeserializer(rules)},
			}), rules);
		}

		/// <summary>
		/// Called at the start of CreateTlsDataFlow; it uses the runtime type, so a derived factory
		/// reports its own type.
		/// </summary>
		protected void ThrowIfDisposed()
		{
			if(_disposed)
			{
				Tls13Tools.ThrowDisposedException(GetType());
			}
		}
	}
}
