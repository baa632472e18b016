using KNmVacacBD;
using Xunit;

// Mono's configuration reader is not thread-safe, and each test class opens a ServiceHost.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmVacacBD.Tests
{
    static class Client
    {
        /// <summary>A KNmVacac connected to the stand-in as a COM caller does it.</summary>
        public static KNmVacac Connected(int port)
        {
            var client = new KNmVacac();
            client.Set_Appserver("localhost:" + port, "KNmVacacWCF");
            return client;
        }

        /// <summary>A connected KNmVacac, logged in.</summary>
        public static KNmVacac LoggedIn(int port, string user = "ana")
        {
            var client = Connected(port);
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { user }, out dataOut, out error));
            return client;
        }
    }
}
