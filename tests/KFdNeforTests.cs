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

        [Fact]
        public void J1_J2_ProgramLogin_devuelve_el_resultado_y_los_textos_del_servidor()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("ana", out datos, out error));
            Assert.Equal("ana", ((object[])datos)[0]);
            Assert.Equal(1, Login("", out datos, out error));
            Assert.Equal("Falta el usuario", error);
        }
    }
}
