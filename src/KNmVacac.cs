/*
 * Adapts COM callers to a session-based WCF service: each public method casts its COM variants to
 * the contract's types, calls the channel held in com, and turns failures into COMException.
 * Set_Appserver stores the server and service strings and opens the channel; ProgramLogin stores
 * its input in g_data_in. InicializaServer uses those three stored values to build a new channel
 * and log in again, which AS_ApplyUpdates, EjecutarSQL and every AS_ method but AS_Execute do
 * after a lost connection before retrying once. A FaultException from the service is never
 * retried, and Dispose closes or aborts the last channel.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;
using KNmVacacBD.ServiceReference;

namespace KNmVacacBD
{
    /// <summary>
    /// AutoDual generates a class interface for every public member, so COM clients that bind
    /// through this ProgId also reach the Midas.IAppServer methods and Dispose, not only the
    /// members of IKNmVacac.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("F26C45EC-E505-47BD-AF13-8B9FD8ED9FC4")]
    [ProgId("KNmVacacBD.KNmVacac")]
    public class KNmVacac : IKNmVacac, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, so a channel call made before then fails with a
        /// NullReferenceException that the final catch turns into a COMException; InicializaServer
        /// replaces it on each reconnect.
        /// </summary>
        IKNmVacacWCF com = null;
        /// <summary>
        /// Idle-timeout text shown after timeouts, and in several methods after lost connections,
        /// placed after the exception's type name.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Kept from the last ProgramLogin call so InicializaServer can repeat the same login on a
        /// new channel; it stays null until then.
        /// </summary>
        private Object g_data_in = null;
        /// <summary>
        /// Receive the output of a repeated login; g_Txterror supplies the COMException text when
        /// that login returns 1.
        /// </summary>
        private Object g_data_out = null;
        private String g_Txterror = null;
        /// <summary>
        /// Connection arguments from the last Set_Appserver, reused unchanged by InicializaServer
        /// to build a replacement channel.
        /// </summary>
        private String g_server = null;
        private string g_service = null;
        /// <summary>
        /// Builds no channel; a COM client must call Set_Appserver before any channel call can
        /// succeed.
        /// </summary>
        public KNmVacac()
        {
        }

        /// <summary>
        /// Recovery step used by the retrying methods. Set_Appserver aborts the old channel and
        /// opens a new one with the stored arguments; since the contract requires sessions, that
        /// channel starts a new session, so the stored login is sent again on it before the caller
        /// repeats its request.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_server, this.g_service);

            // A return of 1 means the service rejected the login or the connection failed.
            if (this.ProgramLogin(this.g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                // A failed login ends recovery here, so the caller's retry never runs and the COM
                // client sees the service's or the connection's error text.
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string valueA,string valueB)
        {
        
            // Stored first so that InicializaServer can later rebuild this same connection.
            this.g_server = valueA;
            this.g_service = valueB;

            // Only the channel is kept from the wrapper. Any earlier channel is aborted, so its
            // connection is not left open.
            if (com != null)
                ((System.ServiceModel.ICommunicationObject)com).Abort();
            var serviceWrapper = new ServiceWrapper<IKNmVacacWCF>(valueA, valueB);
            com = serviceWrapper.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Retries once after CommunicationException. An exception from the retry is raised outside
        /// this try, so it reaches COM without being converted here. After a TimeoutException the
        /// server may already have applied the delta, so it logs in again on a new channel without
        /// sending the delta again, and reports the idle-timeout text.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object dt;
            try
            {
                dt = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null reply is returned as DBNull.Value, which reaches a COM client as a Null
                // variant instead of an empty object reference.
                if (dt == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return dt;
                }

            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException and is caught first, so an
                // error the service reported is passed on with its own message and never triggers
                // a reconnect or a retry.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                dt = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (dt == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return dt;
                }
            }
            catch (System.TimeoutException exc)
            {
                InicializaServer();
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                // Any other failure, including the NullReferenceException when no channel exists
                // yet, is reported with the exception's type name put before its message.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A missing command text is sent as an empty string rather than null.
            if (CommandText == null)
                CommandText = "";

            // A Null variant becomes an empty string, which then takes the wrapping branch below,
            // so it reaches the service as a one-element array holding an empty string.
            if (Params is System.DBNull)
                Params = "";

            object[] _Params;

            // A COM array of variants arrives as object[] and is passed as it is; any single value
            // is wrapped, so a Params of 5 is sent as new object[] { 5 }.
            if (Params is object[] && !(Params is System.DBNull))
                _Params = (object[])(Params);
            else
            {
                _Params = new object[1];
                _Params[0] = Params;

            }

            object data;

            try
            {
                data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);

                // On success the caller's Params is set to an empty string, not to the array the
                // service may have changed through ref.
                Params = "";

                return data;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Both a lost connection and a timeout lead to one new channel, one repeated login
                // and one repeated request; an exception from that repeat leaves the method
                // unconverted.
                InicializaServer();
                data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);

                Params = "";

                return data;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);

                Params = "";

                return data;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] _DataIN;

            // Non-Null input is cast to object[] before the try, so a value of any other type
            // throws InvalidCastException without being turned into a COMException; a Null variant
            // is sent as a one-element array holding an empty string.
            if (!(Data is System.DBNull))
                _DataIN = (object[])(Data);
            else
            {
                _DataIN = new object[1];
                _DataIN[0] = "";
            }

            try
            {

                return com.AS_DataRequest(ProviderName, _DataIN);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only a lost connection is retried, after a new channel and login; a timeout
                // reports the idle-timeout text and is not sent again.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, _DataIN);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }


        }

        public object AS_GetProviderNames()
        {
            try
            {

                return com.AS_GetProviderNames();

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same recovery as AS_DataRequest: one retry on a rebuilt, logged-in channel, and
                // a timeout only reports the idle-timeout text.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }


        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {

                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // One retry after reconnecting, with the same ProviderName and OwnerData.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Like AS_GetParams, one retry after a rebuilt channel and login; a timeout is not
                // retried.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {

                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No reconnect and no retry here: a lost connection is reported with its WCF
                // message, so the command is not sent a second time.
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        public int ProgramLogin(object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                // Stored before the call, even if this login then fails, so InicializaServer later
                // repeats exactly this input.
                g_data_in = p_data_in;
                // Input that is not an object array makes this cast throw InvalidCastException,
                // which the last catch reports as a COMException with only the message.
                Object[] data = (Object[])p_data_in;
                Object[] outs;
                int retorno = com.ProgramLogin(data, out outs, out p_txtError);
                p_data_out = outs;
                return retorno;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Lost connections and timeouts do not throw here: the method returns 1 with the
                // WCF message and the integer 0 as output, the code InicializaServer treats as a
                // failed login.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.TimeoutException exc)
            {
                p_data_out = 0;
                p_txtError =exc.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
            
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] _DataIN;

            // A Null variant is sent as a one-element array holding an empty string; any other
            // value is cast before the try, so a non-array input throws InvalidCastException
            // unconverted.
            if (pDataIN is System.DBNull)
            {
                _DataIN = new object[1];
                _DataIN[0] = "";
            }
            else
            {
                _DataIN = (object[])pDataIN;
            }

            try
            {
                Object[] outs;
                int retorno = com.Generic(_DataIN, out outs);
                pDataOUT = outs;
                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No retry: both a lost connection and a timeout report the exception's type name
                // followed directly by the idle-timeout text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // The service's date and time are returned as sent, with no reconnect on failure.
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Here and in the methods below the type name and the text are joined by two
                // spaces.
                throw new COMException(ex.GetType().FullName + "  "+Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }



        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Success returns nothing; every failure becomes a COMException, with no
                // reconnect.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so input that is not an object array becomes a
                // COMException whose text starts with System.InvalidCastException.
                object[] _data = (object[])pArrPrograma;
                Object[] data;
                com.BuscarPathProgramaArreglo(_data, pStParams, pStTipUsua, pStCodUsua, out data);
                pDataOUT = data;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }



        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] _data = (object[])pDataIN;
                // The service's integer is returned unchanged; a failure never yields a return
                // value, only a COMException.
                return com.GenerarRMT(_data);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same shape as GenerarRMT without a result: cast inside the try, no reconnect,
                // every failure a COMException.
                object[] _data = (object[])pDataIN;
                com.AsignaEmpresa(_data);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Retries once after a lost connection, after a new channel and login. The retry casts
        /// pDataIN again and runs outside the try, so its errors are not converted. After a timeout
        /// the server may already have run the statement, so it logs in again without running it
        /// again, and reports the idle-timeout text.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out Object pDataOUT, out string pStError)
        {
            try
            {
                object[] _data = (object[])pDataIN;
                Object[] data;
                int retorno = com.EjecutarSQL(_data, out data, out pStError);
                pDataOUT = data;
                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object[] _data1 = (object[])pDataIN;
                Object[] data;
                int retorno = com.EjecutarSQL(_data1, out data, out pStError);
                pDataOUT = data;
                return retorno;
            }
            catch (System.TimeoutException exc)
            {
                InicializaServer();
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int CalRango(object pDataIn, out object pDataOut, out string pError)
        {
            try
            {
                object[] _data = (object[])pDataIn;
                Object[] data;
                // Unlike EjecutarSQL, which has the same parameter shape, neither a lost
                // connection nor a timeout is retried or followed by a new login.
                int retorno = com.CalRango(_data, out data, out pError);
                pDataOut = data;
                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        
        
        /// <summary>
        /// A faulted channel is aborted, because Close on a faulted channel throws. Any other state
        /// is closed normally, and aborted when Close fails or times out.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                    return;
                }
                else
                {
                    // Close shuts the session down gracefully; its two expected failures fall back
                    // to Abort, and any other exception leaves Dispose.
                    try
                    {
                        ((System.ServiceModel.ICommunicationObject)com).Close();
                    }
                    catch (System.ServiceModel.CommunicationException)
                    {
                        ((System.ServiceModel.ICommunicationObject)com).Abort();
                    }
                    catch (System.TimeoutException)
                    {
                        ((System.ServiceModel.ICommunicationObject)com).Abort();
                    }
                }
            }
        }

    }
}
