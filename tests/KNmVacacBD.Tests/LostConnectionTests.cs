/*
 * Checks how a KNmVacac client behaves when its session on the server is lost. xUnit builds a new
 * instance for each test, so each test opens its own host on port 8612 and closes it in Dispose.
 * Drop ends every open session. New sessions start logged out, while the static provider store
 * keeps its data. SlowWrites and TimeOutAfterOneSecond make the server finish a write after the
 * client has stopped waiting.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.Threading;
using KNmVacacWCF;
using Xunit;

namespace KNmVacacBD.Tests
{
    /// <summary>
    /// Reconnects. Drop() loses the connection by closing the host and opening it again; SlowWrites
    /// makes a write outlast the client's timeout.
    /// </summary>
    public class LostConnectionTests : IDisposable
    {
        const int Port = 8612;
        ServiceHost host = Service.Open(Port);

        void Drop()
        {
            host.Close();
            host = Service.Open(Port);
        }

        public void Dispose() { host.Close(); }

        [Fact]
        public void AfterDrop_RetryingCallsLogInAgainAndOthersReportIdleTimeout()
        {
            // Three clients give three sessions, so each call below meets the drop on a session of
            // its own.
            using (var records = Client.LoggedIn(Port))
            using (var sql = Client.LoggedIn(Port))
            using (var generic = Client.LoggedIn(Port))
            {
                Midas.IAppServer provider = records;
                object ownerData = "", parameters = DBNull.Value;
                int errorCount, recsOut;
                // The data goes into the process-wide provider store, so it outlives Drop.
                provider.AS_ApplyUpdates("Vacaciones", "dias", -1, out errorCount, ref ownerData);
                Drop();

                // A new session faults until it logs in, so this answer shows that the client
                // logged in again with its stored user and repeated the read.
                Assert.Equal("dias", provider.AS_GetRecords("Vacaciones", -1, out recsOut, 0, "", ref parameters, ref ownerData));

                // Under Mono the drop reaches EjecutarSQL as a timeout: it logs in again, but does
                // not run the statement a second time.
                object dataOut;
                string error;
                var lost = Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
                Assert.Contains("El tiempo de inactividad ha sido superado", lost.Message);
                Assert.Equal(0, sql.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "select 1" }, (object[])dataOut);

                // Generic fails with the same text, and unlike EjecutarSQL the test does not call
                // it again.
                var e = Assert.Throws<COMException>(() => generic.Generic(new object[] { "a" }, out dataOut));
                Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
            }
        }

        [Fact]
        public void Reconnect_WhoseStoredLoginIsRefused_ThrowsServerText()
        {
            using (var client = Client.Connected(Port))
            {
                object dataOut;
                string error;
                Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
                Drop();

                object ownerData = "", parameters = DBNull.Value;
                int recsOut;
                var e = Assert.Throws<COMException>(() =>
                    ((Midas.IAppServer)client).AS_GetRecords("Vacaciones", -1, out recsOut, 0, "", ref parameters, ref ownerData));
                // The reconnect replays the stored login, which was refused, and the service's
                // message for it becomes the exception text.
                Assert.Equal("Debe indicar el usuario", e.Message);
            }
        }

        /// <summary>Holds the server up for 1.5 s each time it serves a write.</summary>
        class SlowWrites : StringWriter
        {
            public override void WriteLine(string line)
            {
                base.WriteLine(line);
                // Serve prints a call before storing or answering, so the 1.5 s pause lands before
                // the write is done, half a second past the client's 1 s limit.
                if (line.StartsWith("AS_ApplyUpdates") || line.StartsWith("EjecutarSQL"))
                    Thread.Sleep(1500);
            }
        }

        /// <summary>Gives the client's current channel a 1 s timeout in place of the binding's minute.</summary>
        static void TimeOutAfterOneSecond(KNmVacac client)
        {
            // Reads the private field "com" by reflection. If that field is renamed, GetField
            // returns null and the test fails here.
            var channel = (IContextChannel)typeof(KNmVacac)
                .GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            channel.OperationTimeout = TimeSpan.FromSeconds(1);
        }

        [Fact]
        public void Timeout_AfterServerApplied_LogsInAgainWithoutSendingTheWriteAgain()
        {
            var served = new SlowWrites();
            TextWriter console = Console.Out;
            Console.SetOut(served);
            try
            {
                using (var client = Client.LoggedIn(Port))
                {
                    object ownerData = "", dataOut;
                    int errorCount;
                    string error;
                    TimeOutAfterOneSecond(client);
                    Assert.Throws<COMException>(() =>
                        ((Midas.IAppServer)client).AS_ApplyUpdates("Vacaciones", "dias", -1, out errorCount, ref ownerData));
                    // Set again, since the client may be on another channel after the first
                    // timeout.
                    TimeOutAfterOneSecond(client);
                    Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "update t set a = 1" }, out dataOut, out error));

                    // Exactly one printed line for each write shows that neither was sent twice.
                    // The ProgramLogin lines from logging in again do not match these patterns.
                    Assert.Single(Regex.Matches(served.ToString(), "^AS_ApplyUpdates", RegexOptions.Multiline));
                    Assert.Single(Regex.Matches(served.ToString(), "^EjecutarSQL", RegexOptions.Multiline));
                }
            }
            finally
            {
                // Puts back the earlier writer, even when an assertion failed.
                Console.SetOut(console);
            }
        }
    }
}
