// Stand-in del servidor de aplicaciones Kactus (programa anfitrión que no se puede obtener aquí):
// publica el contrato IKPnCgapeWCF por net.tcp y responde con lo que recibe, sin reconstruir Kactus.
using System;
using System.Linq;
using System.ServiceModel;
using KPnCgapeBD.ServiceReference;

namespace KPnCgapeWCF
{
    // Mono solo envía el texto de una FaultException al cliente con IncludeExceptionDetailInFaults
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKPnCgapeWCF
    {
        static readonly string[] Proveedores = { "dspEmpleados", "dspContratos" };
        // Indica si la sesión ya hizo ProgramLogin
        bool logueado;

        /// <summary>
        /// Abre el servidor en net.tcp://localhost:puerto/conexion
        /// </summary>
        public static ServiceHost Abrir(int puerto, string conexion)
        {
            ServiceHost host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IKPnCgapeWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/" + conexion);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            string conexion = args.Length > 1 ? args[1] : "KPnCgape";
            ServiceHost host = Abrir(puerto, conexion);
            Console.WriteLine("Servidor en net.tcp://localhost:" + puerto + "/" + conexion + ", Enter para terminar");
            Console.ReadLine();
            host.Close();
        }

        void Validar()
        {
            if (!logueado)
                throw new FaultException("La sesión no ha ejecutado ProgramLogin");
        }

        int Devolver(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Validar();
            pDataOut = pDataIn;
            pStError = "";
            return pDataIn.Length;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pDataOUT = new object[0];
                pStError = "Usuario no informado";
                return 1;
            }
            logueado = true;
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            string error;
            return Devolver(pDataIN, out pDataOUT, out error);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Devolver(pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver(pDataIn, out pDataOut, out pStError);
        }

        public int GenericMethod(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver(pDataIn, out pDataOut, out pStError);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Validar();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Validar();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Validar();
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Validar();
            Console.WriteLine("AsignaEmpresa " + string.Join(",", pDataIN));
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Validar();
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public object AS_GetProviderNames()
        {
            Validar();
            return string.Join(",", Proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Validar();
            return ProviderName;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Validar();
            RecsOut = Params.Length;
            return ProviderName + "|" + CommandText + "|" + string.Join(",", Params);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Validar();
            ErrorCount = 0;
            return null;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Validar();
            return Data.Length + ":" + string.Join(",", Data);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Validar();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Validar();
            Params = CommandText;
        }
    }
}
