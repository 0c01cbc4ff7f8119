// Stand-in for the application server: hosts the contract of IAppServerService over net.tcp and
// answers each call from what it brings. Data packets are byte[]; it runs no SQL and sends no mail.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Threading;
using KFdNeforBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class AppServerService : IAppServerService
    {
        private static readonly Dictionary<string, List<byte[]>> paquetes = new Dictionary<string, List<byte[]>>();
        private string usuario;
        private object empresa;

        public static ServiceHost AbrirHost(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/" + typeof(IAppServerService).Name);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = AbrirHost(int.Parse(args[0]));
            Console.WriteLine("AppServer en el puerto " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Llamada(string operacion, params object[] valores)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", valores.Select(Texto)) + ")");
            if (usuario == null && operacion != "ProgramLogin")
            {
                throw new FaultException("No se ha iniciado sesión");
            }
        }

        private static string Texto(object valor)
        {
            if (valor is byte[])
            {
                return Encoding.UTF8.GetString((byte[])valor);
            }
            if (valor is object[])
            {
                return "{ " + string.Join(", ", ((object[])valor).Select(Texto)) + " }";
            }
            return Convert.ToString(valor);
        }

        private static List<byte[]> Paquetes(string proveedor)
        {
            List<byte[]> lista;
            if (!paquetes.TryGetValue(proveedor, out lista))
            {
                lista = new List<byte[]>();
                paquetes[proveedor] = lista;
            }
            return lista;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Llamada("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (paquetes)
            {
                Paquetes(ProviderName).Add((byte[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Llamada("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            string filtro = Params != null && Params.Length > 0 ? Params[0] as string : null;
            List<string> registros;
            lock (paquetes)
            {
                registros = Paquetes(ProviderName).Select(p => Encoding.UTF8.GetString(p))
                    .Where(r => string.IsNullOrEmpty(filtro) || r.Contains(filtro)).ToList();
            }
            if (Count >= 0)
            {
                registros = registros.Take(Count).ToList();
            }
            RecsOut = registros.Count;
            return Encoding.UTF8.GetBytes(string.Join("\n", registros));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Llamada("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames");
            lock (paquetes)
            {
                return string.Join(",", paquetes.Where(p => p.Value.Count > 0).Select(p => p.Key));
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Llamada("AS_GetParams", ProviderName, OwnerData);
            lock (paquetes)
            {
                return Paquetes(ProviderName).Count;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Llamada("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Llamada("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            lock (paquetes)
            {
                OwnerData = Paquetes(ProviderName).Count;
                paquetes.Remove(ProviderName);
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("ProgramLogin", pDataIN);
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Falta el usuario";
                return 1;
            }
            usuario = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { usuario, Guid.NewGuid().ToString() };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas", pStCodProg);
            Console.WriteLine("Salida de " + pStCodProg + " por " + usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)("programas/" + p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa", pDataIN);
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL", pDataIN);
            pDataOUT = null;
            string sql = Convert.ToString(pDataIN[0]);
            if (sql == "")
            {
                pStError = "No hay sentencia SQL";
                return 1;
            }
            pDataOUT = new object[] { sql, empresa };
            pStError = "";
            return 0;
        }

        public int EnvCorreo(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Llamada("EnvCorreo", pDataIn);
            pDataOut = null;
            string para = Convert.ToString(pDataIn[0]);
            if (!para.Contains("@"))
            {
                pStError = "Dirección de correo no válida: " + para;
                return 1;
            }
            Console.WriteLine("Para: " + para + "\nAsunto: " + pDataIn[1] + "\n" + pDataIn[2]);
            pDataOut = new object[] { para, pDataIn[1] };
            pStError = "";
            return 0;
        }
    }
}
