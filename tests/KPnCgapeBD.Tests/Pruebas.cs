/*
 * xUnit creates a new Pruebas for each test, so the field initializer opens a new host and Dispose
 * closes it, while the port is chosen once and shared. The server echoes what it gets, so each
 * assertion checks how KPnCgape converts arguments and results: DBNull goes out as an empty
 * string, a null result comes back as DBNull, and server faults arrive as COMException. Reiniciar
 * closes and reopens the host to drop every session, and Consola reads what the server prints,
 * which works only because the server runs in this process.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KPnCgapeBD.Tests
{
    // Cada prueba abre el servidor stand-in en este proceso y usa KPnCgape como un cliente VB6
    public class Pruebas : IDisposable
    {
        /// <summary>
        /// Static, so PuertoLibre runs once and every test instance binds the same port.
        /// </summary>
        static readonly int Puerto = PuertoLibre();
        ServiceHost host = KPnCgapeWCF.Servidor.Abrir(Puerto, "KPnCgape");

        /// <summary>
        /// Listening on port 0 makes the operating system pick an unused loopback port; the
        /// listener is stopped so the ServiceHost can bind that port.
        /// </summary>
        static int PuertoLibre()
        {
            TcpListener escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        public void Dispose()
        {
            // Closing the host after each test frees the port for the next test's host.
            host.Close();
        }

        /// <summary>
        /// Logs in as "ADMIN" and asserts 0, because the server's Validar faults every other call
        /// of a session that has not run ProgramLogin.
        /// </summary>
        KPnCgape Conectar()
        {
            KPnCgape kpn = new KPnCgape();
            kpn.Set_Appserver("localhost:" + Puerto, "KPnCgape");
            object salida;
            string error;
            Assert.Equal(0, kpn.ProgramLogin(new object[] { "ADMIN" }, out salida, out error));
            return kpn;
        }

        // Reinicia el servidor, como cuando se pierde la conexión
        void Reiniciar()
        {
            // The new host has no sessions (the server is PerSession), so the client's earlier
            // login no longer counts on the server.
            host.Close();
            host = KPnCgapeWCF.Servidor.Abrir(Puerto, "KPnCgape");
        }

        // Devuelve lo que el servidor escribió en la consola durante la llamada
        static string Consola(Action llamada)
        {
            // Console.SetOut is process-wide, so the server's Console.WriteLine output lands in
            // salida; finally restores the old writer even if the call throws.
            TextWriter anterior = Console.Out;
            StringWriter salida = new StringWriter();
            Console.SetOut(salida);
            try
            {
                llamada();
            }
            finally
            {
                Console.SetOut(anterior);
            }
            return salida.ToString();
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            KPnCgape kpn = Conectar();
            kpn.Dispose();
            Assert.Throws<COMException>(() => kpn.BuscarFechaServidor());
        }

        [Fact]
        public void ProgramLogin_DevuelveDatosOElErrorDelServidor()
        {
            KPnCgape kpn = new KPnCgape();
            kpn.Set_Appserver("localhost:" + Puerto, "KPnCgape");
            object salida;
            string error;
            // An empty user gives 1 and the server's text "Usuario no informado".
            Assert.Equal(1, kpn.ProgramLogin(new object[] { "" }, out salida, out error));
            Assert.Equal("Usuario no informado", error);
            // The server echoes the input array, so salida equals it and error is "".
            Assert.Equal(0, kpn.ProgramLogin(new object[] { "ADMIN", "clave" }, out salida, out error));
            Assert.Equal(new object[] { "ADMIN", "clave" }, salida);
            Assert.Equal("", error);
            Reiniciar();
            // The test expects 1 when ProgramLogin itself meets a restarted server.
            Assert.Equal(1, kpn.ProgramLogin(new object[] { "ADMIN" }, out salida, out error));
        }

        [Fact]
        public void Generic_EnviaDBNullComoCadenaVacia()
        {
            KPnCgape kpn = Conectar();
            object salida;
            // The server returns the array length, here 2.
            Assert.Equal(2, kpn.Generic(new object[] { "a", 7 }, out salida));
            Assert.Equal(new object[] { "a", 7 }, salida);
            // DBNull is expected to go out as { "" }, so the count is 1.
            Assert.Equal(1, kpn.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            // Server and test share the machine clock, so a one-minute margin each way suffices.
            Assert.InRange(Conectar().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_Y_AsignaEmpresa_LleganAlServidor()
        {
            KPnCgape kpn = Conectar();
            Assert.Contains("ActualizarSalidas PRG01", Consola(() => kpn.ActualizarSalidas("PRG01")));
            // The server joins the array with commas, giving "01,Empresa".
            Assert.Contains("AsignaEmpresa 01,Empresa", Consola(() => kpn.AsignaEmpresa(new object[] { "01", "Empresa" })));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveProgramasYParametros()
        {
            object salida;
            Conectar().BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "par", "T", "U1", out salida);
            // The server appends pStParams, pStTipUsua and pStCodUsua after the program array: 2 +
            // 3 = 5 items.
            Assert.Equal(new object[] { "P1", "P2", "par", "T", "U1" }, salida);
        }

        [Fact]
        public void GenerarRMT_DevuelveLaCantidad()
        {
            Assert.Equal(3, Conectar().GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL_Procesar_GenericMethod_DevuelvenLosDatos()
        {
            KPnCgape kpn = Conectar();
            object salida;
            string error;
            // Each call returns the element count: 1, 2 and 1.
            Assert.Equal(1, kpn.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, salida);
            Assert.Equal(2, kpn.Procesar(new object[] { "P", 1 }, out salida, out error));
            Assert.Equal(new object[] { "P", 1 }, salida);
            Assert.Equal(1, kpn.GenericMethod(new object[] { "M" }, out salida, out error));
            Assert.Equal(new object[] { "M" }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void AS_GetProviderNames_Y_AS_GetParams()
        {
            Midas.IAppServer kpn = Conectar();
            object dueno = "d";
            Assert.Equal("dspEmpleados,dspContratos", kpn.AS_GetProviderNames());
            Assert.Equal("dspEmpleados", kpn.AS_GetParams("dspEmpleados", ref dueno));
            // OwnerData is expected back unchanged.
            Assert.Equal("d", dueno);
        }

        [Fact]
        public void AS_GetRecords_ConvierteCommandTextYParams()
        {
            Midas.IAppServer kpn = Conectar();
            int registros;
            object parametros = DBNull.Value, dueno = null;
            // A null CommandText and DBNull Params are expected to arrive as "" and { "" }:
            // "dspEmpleados" + "|" + "" + "|" + "" gives "dspEmpleados||", and RecsOut is 1.
            Assert.Equal("dspEmpleados||", kpn.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref dueno));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
            // A scalar is expected to be wrapped as { 5 }, so the join gives "5".
            parametros = 5;
            Assert.Equal("dspEmpleados|SELECT|5", kpn.AS_GetRecords("dspEmpleados", -1, out registros, 0, "SELECT", ref parametros, ref dueno));
            parametros = new object[] { "a", 2 };
            Assert.Equal("dspEmpleados|SELECT|a,2", kpn.AS_GetRecords("dspEmpleados", -1, out registros, 0, "SELECT", ref parametros, ref dueno));
            Assert.Equal(2, registros);
            // After the call the test expects Params to come back as "".
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_ApplyUpdates_NuloComoDBNull()
        {
            Midas.IAppServer kpn = Conectar();
            int errores;
            object dueno = null;
            // The server returns null for AS_ApplyUpdates; the caller is expected to see
            // DBNull.Value.
            Assert.Equal(DBNull.Value, kpn.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2 }, 0, out errores, ref dueno));
            Assert.Equal(0, errores);
        }

        [Fact]
        public void AS_DataRequest_AS_RowRequest_AS_Execute()
        {
            Midas.IAppServer kpn = Conectar();
            object dueno = null, parametros = null;
            Assert.Equal("2:x,1", kpn.AS_DataRequest("dspEmpleados", new object[] { "x", 1 }));
            // DBNull becomes { "" }, so the server answers length 1 and an empty join: "1:".
            Assert.Equal("1:", kpn.AS_DataRequest("dspEmpleados", DBNull.Value));
            Assert.Equal("fila", kpn.AS_RowRequest("dspEmpleados", "fila", 1, ref dueno));
            kpn.AS_Execute("dspEmpleados", "EXEC", ref parametros, ref dueno);
            // The server sets Params to CommandText, which returns through the ref argument.
            Assert.Equal("EXEC", parametros);
        }

        [Fact]
        public void ServidorReiniciado_ReconectaYVuelveAIngresar()
        {
            KPnCgape kpn = Conectar();
            int registros;
            object parametros = "p", dueno = null;
            Reiniciar();
            // After a restart the call is expected to succeed, so KPnCgape must reconnect and log
            // in again; "p" arrives wrapped as { "p" }.
            Assert.Equal("dspEmpleados||p", kpn.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref dueno));
            Reiniciar();
            object salida;
            string error;
            Assert.Equal(1, kpn.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Reiniciar();
            // After a third restart the test expects a COMException whose message contains "El
            // tiempo de inactividad".
            Assert.Contains("El tiempo de inactividad", Assert.Throws<COMException>(() => kpn.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void ServidorReiniciado_IngresoRechazado_LlegaComoCOMException()
        {
            KPnCgape kpn = Conectar();
            int registros;
            object salida, parametros = "p", dueno = null;
            string error;
            // The failed login with an empty user comes last, so the test expects the reconnect to
            // repeat it and the server's rejection text to become the COMException message.
            kpn.ProgramLogin(new object[] { "" }, out salida, out error);
            Reiniciar();
            Assert.Equal("Usuario no informado", Assert.Throws<COMException>(() => kpn.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref dueno)).Message);
        }

        [Fact]
        public void ErrorDelServidor_LlegaComoCOMException()
        {
            KPnCgape kpn = new KPnCgape();
            kpn.Set_Appserver("localhost:" + Puerto, "KPnCgape");
            object salida;
            // Without ProgramLogin, Validar throws a FaultException; its text is expected as the
            // COMException message.
            Assert.Equal("La sesión no ha ejecutado ProgramLogin", Assert.Throws<COMException>(() => kpn.Generic(new object[] { 1 }, out salida)).Message);
        }
    }
}
