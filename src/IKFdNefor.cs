/*
 * Declares the COM-visible operations a client calls on KFdNefor: selecting the server, logging
 * in, reading the server date, and passing object arrays for generic work, SQL execution, mail and
 * other tasks. Set_Appserver must be called first, because KFdNefor builds its service channel
 * there.
 */
using System;
using System.Runtime.InteropServices;

namespace KFdNeforBD
{
    //******************************************
    // Métodos inherentes de cada programa
    //******************************************
    [ComVisible(true)]
    [Guid("28BB6582-0678-4393-9E2D-60A1B3C7F287")]
    public interface IKFdNefor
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
        int EnvCorreo(object pDataIn, out object pDataOut, out string pStError);

    }
}
