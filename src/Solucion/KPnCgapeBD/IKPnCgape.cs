/*
 * Declares the COM-visible contract, fixed by its GUID, that COM clients use to reach the service.
 * Set_Appserver supplies the connection values before any other call. Array arguments and results
 * are typed as plain object, and several calls report error text through out parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace KPnCgapeBD
{
    [ComVisible(true)]
    [GuidAttribute("526F6807-EB97-4357-8C22-9995E7DAB15E")]

    public interface IKPnCgape
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int GenericMethod(object pDataIn, out object pDataOut, out string pStError);

    }
}
