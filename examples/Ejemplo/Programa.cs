// Ejemplo: usa KPnCgapeBD.KPnCgape como lo hace un cliente VB6.
// Argumentos: servidor (host:puerto), conexion, usuario y los datos para Generic.
using System;
using System.Linq;
using KPnCgapeBD;

namespace Ejemplo
{
    class Programa
    {
        static void Main(string[] args)
        {
            KPnCgape objeto = new KPnCgape();
            // The same object serves as IKPnCgape here and as Midas.IAppServer for
            // AS_GetProviderNames below, so one connection and one login cover both interfaces.
            IKPnCgape kpn = objeto;
            kpn.Set_Appserver(args[0], args[1]);
            object datosSalida;
            string error;
            int codigo = kpn.ProgramLogin(new object[] { args[2] }, out datosSalida, out error);
            Console.WriteLine("ProgramLogin: " + codigo + " [" + string.Join(",", (object[])datosSalida) + "] " + error);
            // Only a result of 0 counts as a login; the server in KPnCgapeWCF answers 1 with
            // "Usuario no informado" when the user is empty.
            if (codigo == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + kpn.BuscarFechaServidor());
                // Every argument after the third goes to Generic as one object array, which that
                // server echoes back in datosSalida.
                kpn.Generic(args.Skip(3).ToArray<object>(), out datosSalida);
                Console.WriteLine("Generic: [" + string.Join(",", (object[])datosSalida) + "]");
                Console.WriteLine("AS_GetProviderNames: " + ((Midas.IAppServer)objeto).AS_GetProviderNames());
            }
            // The tests expect calls after Dispose to throw COMException, so the object is not
            // used again.
            objeto.Dispose();
        }
    }
}
