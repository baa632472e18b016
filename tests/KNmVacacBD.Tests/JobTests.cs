/*
 * Runs each KNmVacac call against the service hosted in the test process and checks what comes
 * back, or, where the call returns nothing, what the service printed. StandInHost opens the host
 * once for all of JobTests and sends Console output into Served, so every line the service prints
 * for a call lands there. Each test opens its own client and so its own session, and every test
 * but the first logs in, since the service faults any call made before a successful ProgramLogin.
 * Served is shared by the whole class, so checks on it use Contains.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmVacacWCF;
using Xunit;

namespace KNmVacacBD.Tests
{
    public class StandInHost : IDisposable
    {
        public const int Port = 8611;
        public readonly ServiceHost Host = Service.Open(Port);
        /// <summary>The lines the stand-in prints for the calls it serves.</summary>
        public readonly StringWriter Served = new StringWriter();

        public StandInHost() { Console.SetOut(Served); }

        /// <summary>
        /// Closes the host after the last test of the class.
        /// </summary>
        public void Dispose() { Host.Close(); }
    }

    public class JobTests : IClassFixture<StandInHost>
    {
        const int Port = StandInHost.Port;
        readonly StandInHost server;

        public JobTests(StandInHost server) { this.server = server; }

        [Fact]
        public void ProgramLogin_AcceptsUserAndRefusesEmptyOne()
        {
            using (var client = Client.Connected(Port))
            {
                object dataOut;
                string error;
                Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
                Assert.Equal(new object[] { "ana" }, (object[])dataOut);

                // The session is still open: an empty name gets 1 and the service's message, and
                // the earlier login stays in place.
                Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
                Assert.Equal("Debe indicar el usuario", error);
            }
        }

        [Fact]
        public void ProviderData_AppliedThenReadBackThroughIAppServer()
        {
            using (var client = Client.LoggedIn(Port))
            {
                Midas.IAppServer provider = client;
                object ownerData = "", parameters = DBNull.Value;
                int errorCount, recsOut;
                // The service returns null, and the test expects the caller to see DBNull.Value
                // instead.
                Assert.Equal(DBNull.Value, provider.AS_ApplyUpdates("Empleados", "delta", -1, out errorCount, ref ownerData));

                Assert.Equal("delta", provider.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref ownerData));
                // 1 because the service found data stored under "Empleados"; a provider with
                // nothing stored gives 0.
                Assert.Equal(1, recsOut);
                // Params went in as DBNull and comes back as ""; the next call shows that 5 also
                // comes back as "".
                Assert.Equal("", parameters);
                parameters = 5;
                provider.AS_GetRecords("Empleados", -1, out recsOut, 0, "", ref parameters, ref ownerData);
                Assert.Equal("", parameters);
                // The provider store is static in the service, so other tests' providers can be
                // listed too; hence Contains on the split list.
                Assert.Contains("Empleados", ((string)provider.AS_GetProviderNames()).Split(','));
            }
        }

        [Fact]
        public void OtherProviderCalls_ReachTheService()
        {
            using (var client = Client.LoggedIn(Port))
            {
                Midas.IAppServer provider = client;
                Assert.Equal("a,b", provider.AS_DataRequest("P", new object[] { "a", "b" }));
                // DBNull as Data reaches the service as an array of one empty string, which joins
                // to ""; the printed call below shows that array.
                Assert.Equal("", provider.AS_DataRequest("P", DBNull.Value));
                Assert.Contains("AS_DataRequest(\"P\", {\"\"})", server.Served.ToString());

                object ownerData = "dueño";
                Assert.Equal("dueño", provider.AS_GetParams("P", ref ownerData));
                Assert.Equal(7, provider.AS_RowRequest("P", 7, 1, ref ownerData));
                object parameters = "x";
                provider.AS_Execute("P", "update t set a = 1", ref parameters, ref ownerData);
                // The service leaves Params untouched, so "x" is what the caller gets back.
                Assert.Equal("x", parameters);
                Assert.Contains("AS_Execute(\"P\", \"update t set a = 1\", \"x\", \"dueño\")", server.Served.ToString());
            }
        }

        [Fact]
        public void Generic_SendsArrayAndNullAsOneEmptyItem()
        {
            using (var client = Client.LoggedIn(Port))
            {
                object dataOut;
                Assert.Equal(2, client.Generic(new object[] { "a", 5 }, out dataOut));
                Assert.Equal(new object[] { "a", 5 }, (object[])dataOut);
                // DBNull goes out as {""}, so the count is 1 and that one-item array comes back.
                Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, (object[])dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor_GivesServerDate()
        {
            using (var client = Client.LoggedIn(Port))
            {
                DateTime before = DateTime.Now;
                DateTime date = client.BuscarFechaServidor();
                // Service and test read the same clock, so the reply falls between the two
                // readings, with a second of slack either side.
                Assert.InRange(date, before.AddSeconds(-1), DateTime.Now.AddSeconds(1));
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_AndActualizarSalidas()
        {
            using (var client = Client.LoggedIn(Port))
            {
                object dataOut;
                client.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "p", "A", "ana", out dataOut);
                Assert.Equal(new object[] { "NM001", "NM002" }, (object[])dataOut);

                client.ActualizarSalidas("NM001");
                Assert.Contains("ActualizarSalidas(\"NM001\")", server.Served.ToString());
            }
        }

        [Fact]
        public void GenerarRMT_AndAsignaEmpresa()
        {
            using (var client = Client.LoggedIn(Port))
            {
                Assert.Equal(3, client.GenerarRMT(new object[] { 1, 2, 3 }));

                client.AsignaEmpresa(new object[] { "EMP09" });
                // AsignaEmpresa returns nothing, so the printed call is the only sign that it
                // arrived with its array.
                Assert.Contains("AsignaEmpresa({\"EMP09\"})", server.Served.ToString());
            }
        }

        [Fact]
        public void EjecutarSQL_AndCalRango()
        {
            using (var client = Client.LoggedIn(Port))
            {
                object dataOut;
                string error;
                Assert.Equal(0, client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "select 1" }, (object[])dataOut);
                Assert.Equal("", error);

                Assert.Equal(0, client.CalRango(new object[] { 1, 10 }, out dataOut, out error));
                Assert.Equal(new object[] { 1, 10 }, (object[])dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void Dispose_ClosesChannel()
        {
            var client = Client.LoggedIn(Port);
            client.Dispose();
            // Once the client is disposed, a call fails with a COMException.
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }

        [Fact]
        public void ServiceFault_ReachesCallerWithItsText()
        {
            using (var client = Client.LoggedIn(Port))
            {
                // The service's FaultException reaches the caller as a COMException whose Message
                // is the fault's text unchanged.
                var e = Assert.Throws<COMException>(() => client.ActualizarSalidas(""));
                Assert.Equal("Debe indicar el codigo del programa", e.Message);
            }
        }
    }
}
