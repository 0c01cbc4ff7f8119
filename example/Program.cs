// Plays the COM client: creates KFdNefor as a desktop program would through its ProgId.
using System;
using System.Text;
using KFdNeforBD;

namespace Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            using (KFdNefor kfd = new KFdNefor())
            {
                // args[0] and args[1] are the app server host and port, the same pair the tests
                // pass as "localhost" and the listening port.
                kfd.Set_Appserver(args[0], args[1]);
                object datos;
                string error;
                // Log in first: the server refuses every other call until ProgramLogin has stored
                // a user, here args[2].
                int resultado = kfd.ProgramLogin(new object[] { args[2] }, out datos, out error);
                Console.WriteLine("ProgramLogin: " + resultado + " " + error);
                Console.WriteLine("BuscarFechaServidor: " + kfd.BuscarFechaServidor());
                int errores;
                object owner = null;
                kfd.AS_ApplyUpdates("clientes", Encoding.UTF8.GetBytes("1;Cliente de " + args[2]), 0, out errores, ref owner);
                int registros;
                object parametros = DBNull.Value;
                // A Count of -1 and DBNull.Value as Params ask for every stored record of the
                // provider, with no text filter.
                object paquete = kfd.AS_GetRecords("clientes", -1, out registros, 0, null, ref parametros, ref owner);
                Console.WriteLine("AS_GetRecords: " + registros + " registros\n" + Encoding.UTF8.GetString((byte[])paquete));
            }
        }
    }
}
