/*
 * Connects a KNmVacac client to the server and service given on the command line, logs in as the
 * given user, then makes each kind of call a COM caller makes: two provider calls through
 * Midas.IAppServer, BuscarFechaServidor and Generic. A refused login disposes the client and ends
 * the run with ProgramLogin's non-zero result as the exit code.
 */
using System;
using KNmVacacBD;

namespace Example
{
    /// <summary>
    /// Does the COM caller's part: Example.exe host:port service user
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            var client = new KNmVacac();
            client.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            int login = client.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + error);
            if (login != 0)
            {
                client.Dispose();
                return login;
            }

            Midas.IAppServer provider = client;
            object ownerData = "";
            int errorCount, recsOut;
            object applied = provider.AS_ApplyUpdates("Clientes", "delta de ejemplo", -1, out errorCount, ref ownerData);
            // An empty result from AS_ApplyUpdates arrives as DBNull, which is printed as "Null".
            Console.WriteLine("AS_ApplyUpdates: " + (applied is DBNull ? "Null" : applied) + ", " + errorCount + " errors");
            object parameters = DBNull.Value;
            object records = provider.AS_GetRecords("Clientes", -1, out recsOut, 0, "", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + records + " (" + recsOut + ")");

            Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());

            object genericOut;
            Console.WriteLine("Generic: " + client.Generic(new object[] { "a", "b", "c" }, out genericOut));

            client.Dispose();
            return 0;
        }
    }
}
