using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmVacacWCF;
using Xunit;

namespace KNmVacacBD.Tests
{
    /// <summary>Each test drops the connection by closing the host and opening it again.</summary>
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
            using (var records = Client.LoggedIn(Port))
            using (var sql = Client.LoggedIn(Port))
            using (var generic = Client.LoggedIn(Port))
            {
                Midas.IAppServer provider = records;
                object ownerData = "", parameters = DBNull.Value;
                int errorCount, recsOut;
                provider.AS_ApplyUpdates("Vacaciones", "dias", -1, out errorCount, ref ownerData);
                Drop();

                Assert.Equal("dias", provider.AS_GetRecords("Vacaciones", -1, out recsOut, 0, "", ref parameters, ref ownerData));

                object dataOut;
                string error;
                Assert.Equal(0, sql.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "select 1" }, (object[])dataOut);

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
                Assert.Equal("Debe indicar el usuario", e.Message);
            }
        }
    }
}
