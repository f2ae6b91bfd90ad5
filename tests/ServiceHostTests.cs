/*
 * Runs the service host's message boards inside the test process and as a separate mono-service
 * process, and checks what they route and record. The fixture writes one routing catalog into each
 * mode's catalog folder, naming ServiceHostTestTarget for a single message id, and then creates
 * the workstation host and the server host and sets up their remoting. The tests connect to the
 * board objects over a pipe channel and send handshakes, return-address envelopes, session
 * envelopes and broadcast requests. They read Controller's connected-workstation list and the
 * parameters the target echoes back. Tests that connect a workstation always say goodbye
 * afterwards, because the list is shared by every test in the collection. The process test starts
 * mono-service, signals pause, continue and stop, and checks the ready file and the event log
 * entries in order.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Runtime.Remoting;
using System.Threading;
using Sage.Messaging;
using Sage.ServiceHost;
using Xunit;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// A message target the tests' routing catalogs name: answers with the text it got, the machine the
    /// message came from and the argument the originator sent.
    /// </summary>
    public class ServiceHostTestTarget : MarshalByRefObject, IMessageTargetWithReturn
    {
        /// <summary>
        /// Echoes what arrived: Text comes from the descriptor, and the argument is unwrapped when
        /// it is a context argument and used as given otherwise. For example, a message sent with
        /// "the argument" inside a return-address envelope comes back with Argument "the argument"
        /// and Originator set to the envelope's machine.
        /// </summary>
        public string ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
            ServiceHostContextMessageArgument context = argument as ServiceHostContextMessageArgument;
            // The inner argument is read through the IServiceHostContextMessageArgument interface,
            // so a context argument yields what the sender passed and not the wrapper.
            object inner = context == null ? argument : ((IServiceHostContextMessageArgument)context).InnerMessageArgument;
            SuccessResponse response = new SuccessResponse("ServiceHostTestTarget");
            response.ReturnParams.Add(new ReturnParam("Text", reader["Text"], "xsd:string"));
            // A bare argument has no originator or session user, so both are sent back as empty
            // strings rather than null.
            response.ReturnParams.Add(new ReturnParam("Originator", context == null ? "" : context.OriginatorMachineName, "xsd:string"));
            response.ReturnParams.Add(new ReturnParam("SessionUser", context == null ? "" : context.OriginatorTerminalServicesSessionUserName, "xsd:string"));
            // A null argument becomes an empty string here, and other values are formatted with
            // the invariant culture.
            response.ReturnParams.Add(new ReturnParam("Argument", Convert.ToString(inner, CultureInfo.InvariantCulture), "xsd:string"));
            // Callers parse this XML into a MessageResponseCollection and find the success by the
            // name given to SuccessResponse above.
            return response.Xml;
        }
    }

    /// <summary>
    /// Publishes the service's server-mode and workstation-mode boards in this process from the installed
    /// mode folders, with a test catalog in each mode's routing catalog folder.
    /// </summary>
    public class ServiceHostFixture : IDisposable
    {
        /// <summary>
        /// The only message id the written catalogs route; Routed builds messages with it.
        /// </summary>
        public const string RoutedMessageId = "SERVICEHOST_TEST_ROUTE";

        public ServiceHostFixture()
        {
            new Controller();
            // Backslashes in the configured folders are turned into forward slashes before the
            // file name is added, so a folder written with backslashes still gives a path with
            // forward slashes.
            _catalogs = new[] { Config.ServerModeRoutingCatalogFolder, Config.WorkstationModeRoutingCatalogFolder }
                .Select(folder => Path.Combine(folder.Replace('\\', '/'), "ServiceHostTests.xml")).ToArray();
            foreach (string catalog in _catalogs)
            {
                // Each catalog routes RoutedMessageId to one local, cached ServiceHostTestTarget
                // that returns parameters. The file name is the same in both folders, so Dispose
                // removes exactly these two files.
                File.WriteAllText(catalog,
                    "<RoutingCatalog><Message MessageId=\"" + RoutedMessageId + "\">" +
                    "<Target TargetId=\"ServiceHostTestTarget\" Location=\"local\" Assembly=\"DocumentManagement.Tests.dll\" " +
                    "QualifiedTypeName=\"DocumentManagement.Tests.ServiceHostTestTarget\" CacheTarget=\"true\" HasReturnParams=\"true\"/>" +
                    "</Message></RoutingCatalog>");
            }
            // The catalogs are already on disk before either host is created.
            _workstation = new RemoteHost(HostNavigatorFactory.CreateFromFolderPath(Config.WorkstationModeAppDataFolder));
            Configure(_workstation);
            _server = new RemoteHost(HostNavigatorFactory.CreateFromFolderPath(Config.ServerModeAppDataFolder));
            Configure(_server);
        }

        /// <summary>
        /// Only a RemotingException is swallowed; any other failure still stops the fixture from
        /// being built.
        /// </summary>
        private static void Configure(RemoteHost host)
        {
            try
            {
                host.ConfigureRemoting();
            }
            catch (RemotingException)
            {
                // a fixture of an earlier test class registered the host's objects in this process; its pipe is open again
            }
        }

        /// <summary>
        /// Remoting is torn down in the reverse of the setup order, server first, before the
        /// catalog files are deleted.
        /// </summary>
        public void Dispose()
        {
            _server.UnConfigureRemoting();
            _workstation.UnConfigureRemoting();
            foreach (string catalog in _catalogs)
            {
                File.Delete(catalog);
            }
        }

        private readonly string[] _catalogs;
        private readonly RemoteHost _server;
        private readonly RemoteHost _workstation;
    }

    /// <summary>Takes the response to a posted message.</summary>
    public class ResponseSink : MarshalByRefObject, IPostMessageReturn
    {
        /// <summary>
        /// Stays null until the board posts the reply, which is what the polling loop in the tests
        /// waits on.
        /// </summary>
        public string MessageResponse { get; set; }
    }

    /// <summary>
    /// Every class marked with this collection shares one ServiceHostFixture, and xUnit does not
    /// run those classes in parallel, so the hosts and Controller's lists are shared between them
    /// one test at a time.
    /// </summary>
    [CollectionDefinition("ServiceHost")]
    public class ServiceHostCollection : ICollectionFixture<ServiceHostFixture>
    {
    }

    [Collection("ServiceHost")]
    public class ServiceHostTests
    {
        private static IMessageChannel ServerPipe(string objectUri)
        {
            PipeClientChannel.Register();
            return (IMessageChannel)RemotingServices.Connect(typeof(IMessageChannel),
                "pipe://" + Dns.GetHostName() + "/" + SharedConstants.ServerPipeName + "/" + objectUri);
        }

        /// <summary>
        /// With no sink the handshake is sent and the reply XML is returned. With a sink it is
        /// posted, null is returned, and the reply later lands in the sink's MessageResponse.
        /// </summary>
        private static string Handshake(string machine, string type, IPostMessageReturn postedTo = null)
        {
            MessageTypeDescriptor request = new MessageTypeDescriptor(Constants.HandshakeMessageId);
            request[SharedConstants.OriginatorMachineNameParamName] = machine;
            request[Constants.HandshakeTypeParamName] = type;
            if (postedTo == null)
                return ServerPipe("ServerModeLocalMessageBoard.rem").SendMessage(request.Xml, null);
            ServerPipe("ServerModeLocalMessageBoard.rem").PostMessage(request.Xml, null, postedTo);
            return null;
        }

        /// <summary>
        /// The inner message goes in as extended XML under a return-address envelope that names the
        /// originating machine; the target later reports that machine as Originator.
        /// </summary>
        private static string WithReturnAddress(string machine, string innerXml)
        {
            MessageTypeDescriptor envelope = new MessageTypeDescriptor(SharedConstants.ReturnAddressMessageId);
            envelope[SharedConstants.OriginatorMachineNameParamName] = machine;
            envelope.ExtendedXml = innerXml;
            return envelope.Xml;
        }

        private static string Routed(string text)
        {
            MessageTypeDescriptor message = new MessageTypeDescriptor(ServiceHostFixture.RoutedMessageId);
            message["Text"] = text;
            return message.Xml;
        }

        /// <summary>
        /// Reads the value of the named return parameter of one success response.
        /// </summary>
        private static string Param(ISuccessResponse success, string name)
        {
            return success.ReturnParams.Find(name).Value;
        }

        [Fact]
        public void WorkstationHelloAndGoodbyeKeepTheServersConnectedList()
        {
            // The single success names this host as its originator: the server answers with its
            // own machine name, not the name the workstation sent.
            MessageResponseCollection hello = new MessageResponseCollection(Handshake("WS-HELLO", Constants.HelloHandshakeTypeParamValue));

            Assert.Equal(1, hello.SuccessCount);
            Assert.Equal(Dns.GetHostName(), Param(hello.Successes[0], SharedConstants.OriginatorMachineNameParamName));
            Assert.Contains("WS-HELLO", Controller.ConnectedWorkstations);

            // Goodbye takes the machine off the list that hello added it to.
            Handshake("WS-HELLO", Constants.GoodbyeHandshakeTypeParamValue);
            Assert.DoesNotContain("WS-HELLO", Controller.ConnectedWorkstations);

            // a posted hello is answered through the sink it names
            ResponseSink sink = new ResponseSink();
            Handshake("WS-POST", Constants.HelloHandshakeTypeParamValue, sink);
            // Polls up to 100 times at 100 ms, about ten seconds, and does not fail on its own;
            // the assertion below decides.
            for (int wait = 0; sink.MessageResponse == null && wait < 100; wait++)
                Thread.Sleep(100);
            // Goodbye is sent before the assertion, so WS-POST leaves the shared list even when
            // the check fails.
            Handshake("WS-POST", Constants.GoodbyeHandshakeTypeParamValue);
            Assert.Equal(1, new MessageResponseCollection(sink.MessageResponse).SuccessCount);
        }

        [Fact]
        public void WorkstationServiceSaysHelloThroughItsServerMessageBoard()
        {
            // The workstation's server-board object is reached at its pipe URI and used through
            // IHandshake.
            IHandshake handshake = Activator.GetObject(typeof(IMessageChannel), SharedConstants.WorkstationPipeServerMessageBoardUri) as IHandshake;

            // The workstation service introduces itself with this machine's name, which is why
            // that name appears in the list.
            Assert.True(handshake.SayHello());
            Assert.Contains(Dns.GetHostName(), Controller.ConnectedWorkstations);
            Assert.True(handshake.SayGoodbye());
            Assert.DoesNotContain(Dns.GetHostName(), Controller.ConnectedWorkstations);
        }

        [Fact]
        public void UnknownHandshakeTypeAnswersAnError()
        {
            // The type is neither the hello value nor the goodbye value, so the server answers one
            // error quoting the type and adds no workstation.
            MessageResponseCollection responses = new MessageResponseCollection(Handshake("WS-ODD", "__ServiceHost.ParamValue.HandshakeType.Maybe"));

            Assert.Equal(1, responses.ErrorCount);
            Assert.Contains("Unhandled handshakeType='__ServiceHost.ParamValue.HandshakeType.Maybe'", responses.FormattedErrorString);
            Assert.DoesNotContain("WS-ODD", Controller.ConnectedWorkstations);
        }

        [Fact]
        public void MessageWithReturnAddressReachesTheServerModeCatalogsTargetAndItsResponseComesBack()
        {
            // The routed message goes inside a return-address envelope from WS-ROUTE, with a
            // string argument the target should see unwrapped.
            string reply = ServerPipe("ServerModeLocalMessageBoard.rem").SendMessage(WithReturnAddress("WS-ROUTE", Routed("to the server")), "the argument");

            MessageResponseCollection responses = new MessageResponseCollection(reply);
            ISuccessResponse success = responses.Successes.Find("ServiceHostTestTarget");
            Assert.Equal(0, responses.ErrorCount);
            Assert.Equal("to the server", Param(success, "Text"));
            Assert.Equal("WS-ROUTE", Param(success, "Originator"));
            Assert.Equal("the argument", Param(success, "Argument"));
        }

        [Fact]
        public void TerminalServicesSessionEnvelopeNamesTheSessionUserToTheTarget()
        {
            // Nesting here is return address, then terminal services session, then the routed
            // message. The target sees both the envelope's machine and the session user; the
            // session id is set but not checked.
            MessageTypeDescriptor session = new MessageTypeDescriptor(SharedConstants.TerminalServicesSessionMessageId);
            session[SharedConstants.OriginatorTerminalServicesSessionUserNameParamName] = "alice";
            session[SharedConstants.OriginatorTerminalServicesSessionIdParamName] = "3";
            session.ExtendedXml = Routed("from a session");

            string reply = ServerPipe("ServerModeLocalMessageBoard.rem").SendMessage(WithReturnAddress("WS-TS", session.Xml), null);

            ISuccessResponse success = new MessageResponseCollection(reply).Successes.Find("ServiceHostTestTarget");
            Assert.Equal("alice", Param(success, "SessionUser"));
            Assert.Equal("WS-TS", Param(success, "Originator"));
        }

        [Fact]
        public void NetworkBroadcastReachesEveryOtherConnectedWorkstationAndMergesTheReplies()
        {
            // Both WS-ORIGIN and this machine are connected, and the broadcast comes from
            // WS-ORIGIN. Only this machine is reached, whose board routes to the test target, so
            // exactly one success is expected.
            string thisMachine = Dns.GetHostName();
            Handshake("WS-ORIGIN", Constants.HelloHandshakeTypeParamValue);
            Handshake(thisMachine, Constants.HelloHandshakeTypeParamValue);
            // The goodbyes in finally clear both names even when an assertion fails, keeping the
            // shared list empty for later tests.
            try
            {
                MessageTypeDescriptor request = new MessageTypeDescriptor(SharedConstants.NetworkBroadcastRequestMessageId);
                request.ExtendedXml = Routed("to everyone");

                string reply = ServerPipe("ServerModeNetworkBroadcastMessageBoard.rem").SendMessage(WithReturnAddress("WS-ORIGIN", request.Xml), "broadcast argument");

                MessageResponseCollection responses = new MessageResponseCollection(reply);
                Assert.Equal(0, responses.ErrorCount);
                Assert.Equal(1, responses.SuccessCount);
                Assert.Equal("to everyone", Param(responses.Successes.Find("ServiceHostTestTarget"), "Text"));
                Assert.Equal("broadcast argument", Param(responses.Successes.Find("ServiceHostTestTarget"), "Argument"));
            }
            finally
            {
                Handshake("WS-ORIGIN", Constants.GoodbyeHandshakeTypeParamValue);
                Handshake(thisMachine, Constants.GoodbyeHandshakeTypeParamValue);
            }
        }

        [Fact]
        public void NetworkBroadcastWithoutReturnAddressAnswersAnError()
        {
            // Without a return-address envelope the broadcast board gets the bare argument, so it
            // answers one error about the missing context interface.
            MessageTypeDescriptor request = new MessageTypeDescriptor(SharedConstants.NetworkBroadcastRequestMessageId);
            request.ExtendedXml = Routed("to nobody");

            MessageResponseCollection responses = new MessageResponseCollection(ServerPipe("ServerModeNetworkBroadcastMessageBoard.rem").SendMessage(request.Xml, null));

            Assert.Equal(1, responses.ErrorCount);
            Assert.Contains("does not implement IServiceHostContextMessageArgument", responses.FormattedErrorString);
        }

        [Fact]
        public void ProxyFactoryReachesTheServerThroughTheWorkstation()
        {
            // The message is sent through the workstation's channel to the server. Afterwards
            // Controller records the request as acknowledged and ProxyFactory reports the server
            // responsive.
            string reply = ProxyFactory.ServerMessageBoardChannel.SendMessage(Routed("through the workstation"), null);

            Assert.Equal("through the workstation", Param(new MessageResponseCollection(reply).Successes.Find("ServiceHostTestTarget"), "Text"));
            Assert.Equal(ServerRequestResult.RequestAcknowldged, Controller.ResultOfLastServerRequest);
            Assert.True(ProxyFactory.IsServerResponsive);
        }

        [Fact]
        public void RunningTargetAddedToTheLocalBoardsCacheReceivesItsMessagesUntilRemoved()
        {
            const string messageId = "SERVICEHOST_TEST_RUNNING";
            // Connects straight to the workstation's local board, not through the server pipe.
            IMessageChannel localBoard = (IMessageChannel)RemotingServices.Connect(typeof(IMessageChannel), SharedConstants.WorkstationPipeLocalMessageBoardUri);
            MessageTypeDescriptor message = new MessageTypeDescriptor(messageId);
            message["Text"] = "to a running target";
            ServiceHostTestTarget target = new ServiceHostTestTarget();

            // This message id is in no written catalog, so only the running target added here can
            // answer it. After removal the same message yields no success and one error.
            ProxyFactory.LocalMessageBoardTargetCache.AddRunningTarget(messageId, target);
            MessageResponseCollection reached = new MessageResponseCollection(localBoard.SendMessage(message.Xml, "running"));
            ProxyFactory.LocalMessageBoardTargetCache.RemoveRunningTarget(messageId, target);
            // Every assertion comes after RemoveRunningTarget, so a failed check does not leave
            // the target in the shared cache.
            MessageResponseCollection afterRemove = new MessageResponseCollection(localBoard.SendMessage(message.Xml, null));

            Assert.Equal("to a running target", Param(reached.Successes.Find("ServiceHostTestTarget"), "Text"));
            Assert.Equal(0, afterRemove.SuccessCount);
            Assert.Equal(1, afterRemove.ErrorCount);
        }
    }

    /// <summary>
    /// The service as its start command runs it: mono-service with the installed settings (server mode).
    /// </summary>
    public class ServiceHostProcessTests
    {
        /// <summary>
        /// Polls up to 300 times at 100 ms, about thirty seconds, then evaluates the condition once
        /// more and returns that result, so a condition that turns true at the very end still
        /// passes.
        /// </summary>
        private static bool Until(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        /// <summary>
        /// Sends a Unix signal with the kill command and waits for kill itself to exit.
        /// </summary>
        private static void Signal(Process process, string signal)
        {
            Process.Start("kill", "-" + signal + " " + process.Id).WaitForExit();
        }

        [Fact]
        public void StartsPausesContinuesAndStopsUnderMonoServiceAndLogsEachStep()
        {
            // Each run gets its own work folder for the lock file and the event log files.
            string work = Path.Combine(Path.GetTempPath(), "servicehost-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            // The test treats the existence of this file as the service's ready event being set.
            string ready = Sage.Threading.InterProcessEvent.PathOf(SharedConstants.ServiceHostReadyMutexName);
            // --no-daemon keeps mono-service in the foreground so this Process object tracks it;
            // -l puts the lock file in the work folder.
            ProcessStartInfo start = new ProcessStartInfo("mono-service",
                "--no-daemon -l:" + Path.Combine(work, "lock") + " " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sage.ServiceHost.exe"));
            start.UseShellExecute = false;
            // MONO_IOMAP=all lets Mono resolve paths regardless of case and backslashes.
            // MONO_EVENTLOG_TYPE=local:<work> makes event log writes land as files under the work
            // folder.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + work;
            Process service = Process.Start(start);
            try
            {
                Assert.True(Until(() => File.Exists(ready)), "ready event not set");
                MessageTypeDescriptor hello = new MessageTypeDescriptor(Constants.HandshakeMessageId);
                hello[SharedConstants.OriginatorMachineNameParamName] = "WS-PROCESS";
                hello[Constants.HandshakeTypeParamName] = Constants.HelloHandshakeTypeParamValue;
                // This URI uses localhost, where ServerPipe uses the DNS host name.
                PipeClientChannel.Register();
                IMessageChannel board = (IMessageChannel)RemotingServices.Connect(typeof(IMessageChannel),
                    "pipe://localhost/" + SharedConstants.ServerPipeName + "/ServerModeLocalMessageBoard.rem");
                Assert.Equal(1, new MessageResponseCollection(board.SendMessage(hello.Xml, null)).SuccessCount);

                // mono-service maps USR1 to pause, USR2 to continue and TERM to stop. The ready
                // file must disappear on pause and come back on continue.
                Signal(service, "USR1");
                Assert.True(Until(() => !File.Exists(ready)), "ready event not reset on pause");
                Signal(service, "USR2");
                Assert.True(Until(() => File.Exists(ready)), "ready event not set on continue");
                Signal(service, "TERM");
                // The process has 15 seconds to exit, and the ready file must be gone afterwards.
                Assert.True(service.WaitForExit(15000), "service did not stop");
                Assert.False(File.Exists(ready));

                ResourceManager strings = new ResourceManager("Sage.ServiceHost.StringTable", typeof(Controller).Assembly);
                // Each expected entry is the service's own string-table text formatted with the
                // display name, in the order the steps ran.
                string[] expected = new[] { "ServiceStarted", "ServicePaused", "ServiceContinued", "ServiceStopped" }
                    .Select(key => string.Format(CultureInfo.CurrentCulture, strings.GetString(key), SharedConstants.ServiceDisplayName)).ToArray();
                // Files are ordered by the number in their names, not as text, so 10.log sorts
                // after 9.log.
                string[] logged = Directory.GetFiles(Path.Combine(work, "Application"), "*.log")
                    .OrderBy(file => int.Parse(Path.GetFileNameWithoutExtension(file), CultureInfo.InvariantCulture))
                    .Select(file => File.ReadAllText(file)).ToArray();
                // Exactly four entries must exist, and the i-th must contain the i-th expected
                // message.
                Assert.Equal(expected.Length, logged.Length);
                for (int i = 0; i < expected.Length; i++)
                {
                    Assert.Contains(expected[i], logged[i]);
                }
            }
            finally
            {
                // A service still running after a failure is killed before the work folder is
                // deleted.
                if (!service.HasExited)
                {
                    service.Kill();
                }
                Directory.Delete(work, true);
            }
        }
    }
}
