/*
 * Exposes a remote application service to COM clients by forwarding each call on the IKFdNefor and
 * Midas.IAppServer interfaces to a WCF channel, converting variant arguments into object arrays
 * and most failures into a COMException. Set_Appserver must run first, since the channel field
 * stays null until it builds one. Set_Appserver and ProgramLogin store their inputs, so
 * InicializaServer can rebuild the channel and log in again when a call cannot reach the service;
 * only some methods then retry the call once. Dispose closes the channel and is also called by
 * Set_Appserver before each rebuild.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KFdNeforBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("49AC5A84-949D-44A8-B0AC-7EA763291F35")]
    [ProgId("KFdNeforBD.KFdNefor")]
    public class KFdNefor : IKFdNefor,Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Text placed after the exception type name when a timeout or lost connection is reported
        /// instead of retried; the original exception message is dropped in those cases.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        

        #region Servicio
        /// <summary>
        /// Channel to the service; null until Set_Appserver runs and replaced by each later call to
        /// it.
        /// </summary>
        private ServiceReference.IAppServerService com;
        /// <summary>
        /// Login input from the latest ProgramLogin call, replayed by InicializaServer after a
        /// reconnect; g_data_out and g_Txterror only receive that replayed login's outputs.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Last arguments given to Set_Appserver, reused by InicializaServer to build the new
        /// channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        

        /// <summary>
        /// Forwards to the service; a null result is returned as DBNull.Value. On a lost connection
        /// or timeout it reconnects and repeats the call once.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object temp;
            try
            {
                temp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (temp == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return temp;
                }
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                temp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (temp == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return temp;
                }
            }
            catch (TimeoutException)
            {
                InicializaServer();
                temp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (temp == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return temp;
                }
            }
            catch (Exception ex)
            {
                // Type name and message are joined with no separator between them.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments before the call: a null CommandText becomes an empty string
        /// and Params always travels as an object array. For example, DBNull becomes new object[] {
        /// "" }, the number 5 becomes new object[] { 5 }, and an existing object array is passed as
        /// is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] par;
            if ((Params is object[]) && ((Params is DBNull) == false))
            {
                par = (object[])Params;
            }
            else
            {
                par = new object[1];
                par[0] = Params;
            }
            object temp;
            try
            {
                
                temp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                // Params is reset to an empty string for the COM caller, so any values the service
                // writes back into par are not handed back.
                Params = "";
                return temp;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Same reconnect-and-retry as AS_ApplyUpdates, reusing the already normalized par.
                InicializaServer();
                temp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                Params = "";
                return temp;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                temp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                Params = "";
                return temp;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// A non-DBNull Data is cast to an object array outside the try, so a non-array value
        /// raises InvalidCastException directly instead of a COMException. DBNull becomes new
        /// object[] { "" }.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] data;
            if ((Data is DBNull) == false)
            {
                data = (object[])Data;
            }
            else
            {
                data = new object[1];
                data[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, data);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only a lost connection is retried after reconnecting; a timeout below is
                // reported with the inactivity message.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, data);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);

            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Follows the AS_DataRequest pattern: reconnect and one retry on a lost connection,
        /// inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Same error handling as AS_GetProviderNames; OwnerData passes through by reference in
        /// both directions.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }
        /// <summary>
        /// Row is passed unchanged, without the object array conversion used by AS_DataRequest, and
        /// errors are handled as in AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Unlike the other AS_ methods it never reconnects: a lost connection is reported with its
        /// own message and a timeout with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the stored Set_Appserver values, then replays the stored login
        /// input. A result of 1 is treated as a failed login and raised with the service's error
        /// text. ProgramLogin returns 0 when the login call cannot reach the service, so that case
        /// does not stop the caller from retrying on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }
        #endregion

    #region Metodos
        //***************************************************
        // Métodos para cargar información desde el cliente
        //***************************************************

        #region Datos de Cliente
        public void Set_Appserver(string valueA, string valueB)
        {
            // Values are stored first so a later reconnect can rebuild the same channel; Dispose
            // then closes or aborts the current channel before it is replaced.
            g_valueA = valueA;
            g_valueB = valueB;
            Dispose();
            com = new ServiceWrapper<ServiceReference.IAppServerService>(valueA, valueB).Channel;
        }
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before anything else, so InicializaServer can replay it even
                // if this call fails. A non-array input raises InvalidCastException inside the
                // try, which surfaces as a COMException.
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int temp = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return temp;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A lost connection or timeout does not throw: the method returns 0, sets
                // p_data_out to 0 and passes the exception message back in p_txtError.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }
        #endregion

        #region Otros Métodos
        //******************************************
        // Métodos inherentes de cada programa
        //******************************************

        public int Generic(object pDataIN, out object pDataOUT)
        {
            // DBNull becomes new object[] { "" }; any other value is cast outside the try, so a
            // non-array value raises InvalidCastException unwrapped. No reconnect is attempted:
            // lost connections and timeouts both report the inactivity message.
            object[] _pDataIN;
            if ((pDataIN is DBNull))
            {
                _pDataIN = new object[1];
                _pDataIN[0] = "";
            }
            else
            {
                _pDataIN = (object[])pDataIN;
            }
            try
            {
                object[] pDataOUTA;
                int temp = com.Generic(_pDataIN, out pDataOUTA);
                pDataOUT = pDataOUTA;
                return temp;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
           
        }

        /// <summary>
        /// From here on the type name and message are separated by two spaces, and no method below
        /// except EjecutarSQL reconnects.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// The cast is inside the try, so a non-array pArrPrograma surfaces as a COMException
        /// carrying the InvalidCastException type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _pArrPrograma;
                _pArrPrograma = (object[])pArrPrograma;
                object[] pDataOUTT;
                com.BuscarPathProgramaArreglo(_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUTT);
                pDataOUT = pDataOUTT;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Returns the service's result unchanged; input handling matches
        /// BuscarPathProgramaArreglo.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] _pDataIN;
                _pDataIN = (object[])pDataIN;
                return com.GenerarRMT(_pDataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] _pDataIN;
                _pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(_pDataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// The only method in this region that reconnects: after a lost connection or timeout it
        /// runs InicializaServer, then casts the input again and repeats the call once, returning
        /// the retry's result and error text. If the replayed login returns 1, its COMException
        /// leaves the method before the retry.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _pDataIN;
                _pDataIN = (object[])pDataIN;
                object[] pDataOUTT;
                int temp = com.EjecutarSQL(_pDataIN, out pDataOUTT, out pStError);
                pDataOUT = pDataOUTT;
                return temp;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] _pDataIN;
                _pDataIN = (object[])pDataIN;
                object[] pDataOUTT;
                int temp = com.EjecutarSQL(_pDataIN, out pDataOUTT, out pStError);
                pDataOUT = pDataOUTT;
                return temp;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] _pDataIN;
                _pDataIN = (object[])pDataIN;
                object[] pDataOUTT;
                int temp = com.EjecutarSQL(_pDataIN, out pDataOUTT, out pStError);
                pDataOUT = pDataOUTT;
                return temp;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same shape as EjecutarSQL but without the reconnect: lost connections and timeouts are
        /// reported with the inactivity message.
        /// </summary>
        public int EnvCorreo(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] _pDataIN;
                _pDataIN = (object[])pDataIn;
                object[] pDataOUTT;
                int temp = com.EnvCorreo(_pDataIN, out pDataOUTT, out pStError);
                pDataOut = pDataOUTT;
                return temp;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion
    #endregion
        #region IDisposable Members

        /// <summary>
        /// A faulted channel is aborted because Close on a faulted WCF channel throws; otherwise it
        /// is closed gracefully. com keeps the closed channel, so later calls fail until
        /// Set_Appserver assigns a new one.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
        void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
