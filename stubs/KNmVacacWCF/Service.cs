// Plain stand-in for the KNmVacacWCF application server, which can't be had here. It hosts
// IKNmVacacWCF over net.tcp with one instance a session, prints a line for each call it serves,
// and answers from each call's own input:
// - ProgramLogin logs the session in when pDataIN[0] names a user, and returns 1 with a message
//   when it doesn't; until then every other operation answers with a fault.
// - AS_ApplyUpdates keeps Delta as its provider's data, in one store for the process;
//   AS_GetRecords returns it, AS_GetProviderNames names the providers that hold data.
// - AS_DataRequest joins Data with ","; AS_GetParams, AS_RowRequest, AS_Execute, Generic,
//   BuscarPathProgramaArreglo, EjecutarSQL and CalRango hand their input back; Generic and
//   GenerarRMT return its length; BuscarFechaServidor returns the server's clock.
// - ActualizarSalidas faults on an empty code; AsignaEmpresa sets the session's company.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KNmVacacBD.ServiceReference;

namespace KNmVacacWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class Service : IKNmVacacWCF
    {
        static readonly ConcurrentDictionary<string, object> Providers = new ConcurrentDictionary<string, object>();

        private string user = null;
        /// <summary>The session's company, set by AsignaEmpresa.</summary>
        public object Company { get; private set; }

        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(Service));
            host.AddServiceEndpoint(typeof(IKNmVacacWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KNmVacacWCF");
            var debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();
            if (debug == null)
                host.Description.Behaviors.Add(debug = new ServiceDebugBehavior());
            debug.IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            var host = Open(port);
            Console.WriteLine("KNmVacacWCF stand-in at " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        static string Show(object value)
        {
            var items = value as object[];
            if (items != null)
                return "{" + string.Join(", ", items.Select(Show)) + "}";
            if (value is string)
                return "\"" + value + "\"";
            return value == null ? "null" : value.ToString();
        }

        /// <summary>Prints the call, then refuses it when the session has not logged in.</summary>
        private void Serve(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Show)) + ")");
            if (user == null)
                throw new FaultException("La sesion no ha ingresado: llame a ProgramLogin primero");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + Show(pDataIN) + ")");
            string name = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(name))
            {
                pDataOUT = null;
                pStError = "Debe indicar el usuario";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Serve("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Providers[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Serve("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object data;
            RecsOut = Providers.TryGetValue(ProviderName, out data) ? 1 : 0;
            return data;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Serve("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Serve("AS_GetProviderNames");
            return string.Join(",", Providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Serve("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Serve("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Serve("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Serve("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Serve("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Serve("ActualizarSalidas", pStCodProg);
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Debe indicar el codigo del programa");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Serve("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Serve("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Serve("AsignaEmpresa", (object)pDataIN);
            Company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Serve("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int CalRango(object[] pDataIn, out object[] pDataOut, out string pError)
        {
            Serve("CalRango", (object)pDataIn);
            pDataOut = pDataIn;
            pError = "";
            return 0;
        }
    }
}
