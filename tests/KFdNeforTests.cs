/*
 * Checks KFdNefor against the stub app server run in this process. xUnit builds a new instance per
 * test, whose constructor opens a host on a free loopback port and points the component at it, and
 * whose Dispose closes both. Most tests log in first, since the stub refuses other calls on a
 * session with no user. PerderConexion restarts the host, dropping the session but not the stored
 * packets, which the stub keeps in a static dictionary; each test uses its own provider name.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using AppServer;
using Xunit;

namespace KFdNeforBD.Tests
{
    public class KFdNeforTests : IDisposable
    {
        private readonly int puerto;
        private ServiceHost host;
        private readonly KFdNefor kfd = new KFdNefor();

        public KFdNeforTests()
        {
            // Port 0 lets the OS pick a free port, which is read and released so the host can bind
            // it.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = AppServerService.AbrirHost(puerto);
            kfd.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            kfd.Dispose();
            host.Close();
        }

        private int Login(string usuario, out object datos, out string error)
        {
            return kfd.ProgramLogin(new object[] { usuario }, out datos, out error);
        }

        private void Login()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("ana", out datos, out error));
        }

        private void PerderConexion()
        {
            // The new host has the same address, but the old session and its logged-in user are
            // gone.
            host.Close();
            host = AppServerService.AbrirHost(puerto);
        }

        private void Aplicar(string proveedor, string paquete)
        {
            int errores;
            object owner = null;
            kfd.AS_ApplyUpdates(proveedor, Encoding.UTF8.GetBytes(paquete), 0, out errores, ref owner);
        }

        private string Registros(string proveedor, object parametros, out int registros)
        {
            object owner = null;
            object paquete = kfd.AS_GetRecords(proveedor, -1, out registros, 0, null, ref parametros, ref owner);
            // Every call through this helper expects the component to hand Params back as an empty
            // string.
            Assert.Equal("", parametros);
            return Encoding.UTF8.GetString((byte[])paquete);
        }

        [Fact]
        public void ProgramLogin_devuelve_el_resultado_y_los_textos_del_servidor()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("ana", out datos, out error));
            Assert.Equal("ana", ((object[])datos)[0]);
            Assert.Equal(1, Login("", out datos, out error));
            Assert.Equal("Falta el usuario", error);
        }

        [Fact]
        public void AS_GetRecords_envia_Params_como_arreglo_y_lo_vacia()
        {
            Login();
            Aplicar("clientes", "1;uno");
            Aplicar("clientes", "2;dos");
            int registros;
            // A string filter reaches the stub as the first element of Params, so "dos" matches
            // only the second packet; DBNull.Value sets no filter and returns both, newline-joined
            // in insertion order.
            Assert.Equal("2;dos", Registros("clientes", "dos", out registros));
            Assert.Equal(1, registros);
            Assert.Equal("1;uno", Registros("clientes", new object[] { "uno" }, out registros));
            Assert.Equal("1;uno\n2;dos", Registros("clientes", DBNull.Value, out registros));
            Assert.Equal(2, registros);
        }

        [Fact]
        public void AS_ApplyUpdates_devuelve_DBNull()
        {
            Login();
            int errores;
            object owner = null;
            // The stub returns null; the component is expected to give DBNull.Value instead.
            Assert.Equal(DBNull.Value, kfd.AS_ApplyUpdates("pedidos", new byte[] { 1 }, 0, out errores, ref owner));
            Assert.Equal(0, errores);
        }

        [Fact]
        public void AS_DataRequest_envia_Null_como_texto_vacio()
        {
            Login();
            // DBNull.Value reaches the stub as an empty string, so the join gives "".
            Assert.Equal("", kfd.AS_DataRequest("consultas", DBNull.Value));
            Assert.Equal("a,b", kfd.AS_DataRequest("consultas", new object[] { "a", "b" }));
        }

        [Fact]
        public void Proveedores_parametros_filas_y_ejecucion()
        {
            Login();
            Aplicar("productos", "x");
            Aplicar("productos", "y");
            Assert.Contains("productos", ((string)kfd.AS_GetProviderNames()).Split(','));
            object owner = null;
            // Two packets make AS_GetParams report 2; AS_Execute hands that count back in
            // OwnerData and removes the provider, so the next AS_GetParams finds a fresh empty
            // list and gives 0.
            Assert.Equal(2, kfd.AS_GetParams("productos", ref owner));
            Assert.Equal("fila", kfd.AS_RowRequest("productos", "fila", 0, ref owner));
            object parametros = null;
            kfd.AS_Execute("productos", "borrar", ref parametros, ref owner);
            Assert.Equal(2, owner);
            Assert.Equal(0, kfd.AS_GetParams("productos", ref owner));
            PerderConexion();
            // AS_Execute is expected to fail after the drop rather than reconnect.
            Assert.Throws<COMException>(() => kfd.AS_Execute("productos", "borrar", ref parametros, ref owner));
        }

        [Fact]
        public void Generic_envia_Null_como_texto_vacio()
        {
            Login();
            object salida;
            // DBNull.Value goes out as a one-element array holding "", which the stub echoes back
            // with length 1.
            Assert.Equal(1, kfd.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void Fecha_salidas_rutas_y_RMT()
        {
            Login();
            Assert.InRange(kfd.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            // The in-process stub prints ActualizarSalidas on the console, so Console.Out is
            // captured and restored in finally even if the call throws; the line names ana because
            // the session keeps the user from Login.
            TextWriter consola = Console.Out;
            StringWriter salida = new StringWriter();
            Console.SetOut(salida);
            try
            {
                kfd.ActualizarSalidas("P01");
            }
            finally
            {
                Console.SetOut(consola);
            }
            Assert.Contains("Salida de P01 por ana", salida.ToString());
            object rutas;
            kfd.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "", "", "ana", out rutas);
            Assert.Equal(new object[] { "programas/P01.exe", "programas/P02.exe" }, rutas);
            Assert.Equal(3, kfd.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL_con_la_empresa_asignada()
        {
            Login();
            kfd.AsignaEmpresa(new object[] { "EMP1" });
            object salida;
            string error;
            // The company from AsignaEmpresa stays in the server session and comes back with the
            // statement.
            Assert.Equal(0, kfd.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Equal(new object[] { "select 1", "EMP1" }, salida);
            Assert.Equal(1, kfd.EjecutarSQL(new object[] { "" }, out salida, out error));
            Assert.Equal("No hay sentencia SQL", error);
        }

        [Fact]
        public void EnvCorreo()
        {
            Login();
            object salida;
            string error;
            Assert.Equal(0, kfd.EnvCorreo(new object[] { "ana@empresa", "Asunto", "Texto" }, out salida, out error));
            Assert.Equal(new object[] { "ana@empresa", "Asunto" }, salida);
            Assert.Equal(1, kfd.EnvCorreo(new object[] { "ana", "Asunto", "Texto" }, out salida, out error));
            Assert.Contains("no válida", error);
        }

        [Fact]
        public void Reconecta_e_inicia_sesion_de_nuevo()
        {
            Login();
            Aplicar("facturas", "1;uno");
            // The read is expected to succeed after the restart, which the stub allows only after
            // a new ProgramLogin, so the component must log in again by itself; the packet
            // survives in the static store.
            PerderConexion();
            int registros;
            Assert.Equal("1;uno", Registros("facturas", DBNull.Value, out registros));
            PerderConexion();
            object salida;
            string error;
            Assert.Equal(0, kfd.EjecutarSQL(new object[] { "select 2" }, out salida, out error));
            object datos;
            Login("", out datos, out error);
            PerderConexion();
            // The last login, with an empty user, failed; the test expects that empty user to be
            // replayed on reconnection, so the read fails with the stub's "Falta el usuario" text.
            Assert.Equal("Falta el usuario", Assert.Throws<COMException>(() => Registros("facturas", DBNull.Value, out registros)).Message);
        }

        [Fact]
        public void Los_errores_llegan_como_COMException()
        {
            // The stub's fault text becomes the COMException message.
            Assert.Equal("No se ha iniciado sesión", Assert.Throws<COMException>(() => kfd.BuscarFechaServidor()).Message);
            Login();
            PerderConexion();
            object salida;
            // Unlike AS_GetRecords and EjecutarSQL in the reconnection test, Generic is expected
            // to fail after the drop.
            Assert.Contains("El tiempo de inactividad", Assert.Throws<COMException>(() => kfd.Generic(new object[] { 1 }, out salida)).Message);
            kfd.Set_Appserver("localhost", puerto.ToString());
            Login();
            PerderConexion();
            string error;
            // A login across a dropped connection still returns 0, with a non-empty error text.
            Assert.Equal(0, Login("ana", out salida, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Dispose_libera_el_canal()
        {
            Login();
            PerderConexion();
            object salida;
            Assert.Throws<COMException>(() => kfd.Generic(new object[] { 1 }, out salida));
            // A disposed component can be set up again with Set_Appserver and used; after the
            // second Dispose, calls fail with a COMException naming ObjectDisposedException.
            kfd.Dispose();
            kfd.Set_Appserver("localhost", puerto.ToString());
            Login();
            kfd.Dispose();
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => kfd.BuscarFechaServidor()).Message);
        }
    }
}
