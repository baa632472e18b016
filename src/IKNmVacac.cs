/*
 * Declares the COM-visible operations that KNmVacac forwards to its WCF channel; a channel call
 * made before Set_Appserver creates that channel ends in a COMException. ProgramLogin returns 1,
 * with the reason in p_txtError, when the connection fails or times out.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmVacacBD
{
    [ComVisible(true)]
    [Guid("73525009-CF40-49B3-A817-4AB723103054")]
    public interface IKNmVacac
    {
        void Set_Appserver(string valueA, string valueB);

        int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);

        int Generic(object pDataIN, out Object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out Object pDataOUT, out string pStError);

        int CalRango(object pDataIn, out object pDataOut, out string pError);

    }
}
