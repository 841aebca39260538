/*
 * Exposes the WCF service to COM callers. Each public method unwraps COM values into the object
 * arrays the service contract expects, forwards the call on the single channel held in com, and
 * maps WCF failures to COMException. Set_Appserver must run first to build that channel, and
 * ProgramLogin should follow so its input is kept in g_data_in. On a CommunicationException, and
 * for a few methods also on a TimeoutException, InicializaServer rebuilds the channel from the
 * saved values and logs in again, and the call is repeated once. Dispose closes the channel, or
 * aborts it if it has faulted.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KPnCgapeBD
{
    /// <summary>
    /// AutoDual publishes a dual class interface under a fixed ProgID, so COM clients can create
    /// and call the object either late or early bound; one instance holds one channel and one set
    /// of login data, and all its calls share them.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [GuidAttribute("61479B60-4455-4044-BA11-328EF595960D")]
    [ProgIdAttribute("KPnCgapeBD.KPnCgape")]
    public class KPnCgape : IKPnCgape, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Appended to the exception type name when a timeout, or in several methods a
        /// communication failure, is reported to the COM caller instead of being retried.
        /// </summary>
        string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel proxy built by Set_Appserver and null until then; a call made earlier raises
        /// NullReferenceException, which the general catch blocks wrap in a COMException.
        /// </summary>
        ServiceReference.IKPnCgapeWCF com;
        // Guardar los datos de la inicialización de la conexión
        Object g_data_in;
        /// <summary>
        /// Out targets for the relogin in InicializaServer; g_Txterror holds the text that becomes
        /// the COMException message when that login returns 1.
        /// </summary>
        Object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Server and connection values saved by Set_Appserver, so InicializaServer can rebuild the
        /// channel with the same settings.
        /// </summary>
        string g_valueA;
        string g_valueB;

        /// <summary>
        /// Builds nothing; the channel only exists once Set_Appserver has run.
        /// </summary>
        public KPnCgape()
        {
        }

        // Método que ejecuta 2 métodos importantes que son los que crea la conexión y se inicializa la aplicación
        private void InicializaServer()
        {
            // Replaces com with a new channel built from the saved values, so the repeated call
            // made by the caller afterwards goes over that new channel.
            Set_Appserver(g_valueA, g_valueB);
            // Inicializa Conexion para probar la disponibilidad de los datos
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                // ProgramLogin turns communication and timeout failures into a return of 1 and
                // resends the g_data_in of the last login, so those failures surface here as a
                // COMException; a FaultException from the login is already a COMException and
                // passes straight through.
                throw new COMException(g_Txterror);
            }
        }

        #region CONEXION Y DESCONEXION
        /// <summary>
        /// Valor desde visual basic 6 para poder hacer la conexion
        /// </summary>
        /// <param name="valueA">Servidor</param>
        /// <param name="valueB">Conexion</param>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Saved before the channel is built, so a later InicializaServer can repeat this call
            // with the same values.
            g_valueA = valueA;
            g_valueB = valueB;
            // Hace la llamada de la conexión mediante la clase ServiceWrapper del Dll KactusDiscovery
            ServiceWrapper<ServiceReference.IKPnCgapeWCF> connection = new ServiceWrapper<ServiceReference.IKPnCgapeWCF>(valueA, valueB);
            // Crea el método genérico para asignar el que retorna la llamada connection.Channel
            com = connection.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Método de cierre de la conexion
        /// </summary>
        public void Dispose()
        {
            // A faulted WCF channel throws when closed, so it is aborted instead; a null com,
            // meaning Set_Appserver never ran, is left alone.
            if (com != null && ((IClientChannel)com).State == CommunicationState.Faulted)
            {
                ((IClientChannel)com).Abort();
            }
            else if (com != null)
            {
                ((IClientChannel)com).Close();
            }
        }
        #endregion

        #region NUEVOS METODOS

        /// <summary>
        /// Forwards the update delta; on a CommunicationException or a TimeoutException it logs in
        /// again and resends the same delta once, and OwnerData carries the service's returned
        /// value back through ref.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is returned as DBNull.Value, so the COM caller gets a Null variant
                // instead of an empty one.
                if (obj == null)
                    return DBNull.Value;

                return obj;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // above the retrying one; a fault raised by the service keeps its own message and
                // is never retried.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // An exception from the relogin or from the repeated call leaves this catch block
                // as it is, without the COMException wrapping of the last catch.
                InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (obj == null)
                    return DBNull.Value;

                return obj;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (obj == null)
                    return DBNull.Value;

                return obj;
            }
            catch (Exception ex)
            {
                // Any other failure keeps its type name in the message, joined to the message with
                // no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM inputs before the call. A null CommandText becomes an empty string,
        /// and Params is always sent as an array: Params = 5 becomes {5}, DBNull becomes {""}, and
        /// an array is sent unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            // DBNull is replaced first, so the wrapping below yields {""} and not an array holding
            // DBNull.
            if (Params is DBNull)
                Params = "";
            object[] Parametros;
            if (Params is object[])
            {
                Parametros = (object[])Params;
            }
            else
            {
                Parametros = new object[] { Params };
            }
            try
            {
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                // After every successful call the caller's Params is reset to an empty string, so
                // whatever the service writes back into Parametros is not returned through the ref
                // parameter.
                Params = "";
                return obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Logs in again and repeats the call once with the same normalized arguments; a
                // second failure is not handled by this method's catch blocks.
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// A DBNull Data is replaced by {""}; any other value must already be an object array, and
        /// this cast sits outside the try, so a wrong type is not turned into a COMException here.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Datos;
            if (!(Data is DBNull))
                Datos = (object[])Data;
            else
                Datos = new object[] { "" };
            try
            {
                return com.AS_DataRequest(ProviderName, Datos);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only communication failures are retried here; a timeout is reported with the
                // inactivity message.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Datos);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Follows the AS_GetProviderNames pattern: one relogin and repeated call on a
        /// communication failure, and the inactivity message on a timeout.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ methods, a communication failure is not retried but reported with
        /// its own message; Params and OwnerData come back through their ref parameters.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Logs in with the caller's data and returns the service's code. Communication and timeout
        /// failures are reported as a return of 1, with the exception message in p_txtError and
        /// p_data_out set to 0; InicializaServer treats that return as a failed login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast and the call, so even a failed login leaves behind the
                // data InicializaServer resends on every relogin.
                g_data_in = p_data_in;

                var aux = (object[])p_data_in;

                object[] aux2;
                var val = com.ProgramLogin(aux, out aux2, out p_txtError);

                // The service's array is passed back typed as object, matching the COM signature
                // of IKPnCgape.
                p_data_out = aux2;
                return val;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_data;
            // A DBNull input is sent as {""}; any other value must be an object array, cast before
            // the try.
            if (pDataIN is DBNull)
            {
                p_data = new object[] { "" };
            }
            else
            {
                p_data = (object[])pDataIN;
            }
            try
            {
                object[] aux2;
                var d = com.Generic(p_data, out aux2);

                pDataOUT = aux2;
                return d;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Neither communication failures nor timeouts are retried here; both are reported
                // with the inactivity message.
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // No retry; from here to the end, methods join the type name and message with two
                // spaces.
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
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
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument surfaces as a COMException
                // naming InvalidCastException.
                object[] p_data = (object[])pArrPrograma;

                object[] aux2;
                com.BuscarPathProgramaArreglo(p_data, pStParams, pStTipUsua, pStCodUsua, out aux2);
                pDataOUT = aux2;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] p_data = (object[])pDataIN;

                // The service's integer result is returned unchanged; failures follow the same
                // mapping as BuscarPathProgramaArreglo.
                return com.GenerarRMT(p_data);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] p_data = (object[])pDataIN;
                // Nothing is returned, so only an exception tells the caller that the call failed.
                com.AsignaEmpresa(p_data);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] p_data = (object[])pDataIN;

                object[] aux2;
                var d = com.EjecutarSQL(p_data, out aux2, out pStError);

                pDataOUT = aux2;
                return d;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Like AS_ApplyUpdates, both communication failures and timeouts lead to one
                // relogin and one repeat of the same statement; the cast is redone because the
                // local from the try block is out of scope in the catch.
                InicializaServer();
                object[] p_data = (object[])pDataIN;

                object[] aux2;
                var d = com.EjecutarSQL(p_data, out aux2, out pStError);

                pDataOUT = aux2;
                return d;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] p_data = (object[])pDataIN;
                object[] aux2;
                var d = com.EjecutarSQL(p_data, out aux2, out pStError);

                pDataOUT = aux2;
                return d;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Communication failures and timeouts are returned instead of thrown: 0 as the result, 0
        /// in pDataOut and the exception message in pStError, unlike ProgramLogin, which returns 1
        /// in that case.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] p_data = (object[])pDataIn;
                object[] aux2;
                var d = com.Procesar(p_data, out aux2, out pStError);
                pDataOut = aux2;
                return d;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// No retry; communication failures and timeouts become a COMException carrying the
        /// inactivity message.
        /// </summary>
        public int GenericMethod(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] p_data = (object[])pDataIn;
                object[] aux2;
                var d = com.GenericMethod(p_data, out aux2, out pStError);

                pDataOut = aux2;
                return d;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion
    }
}
