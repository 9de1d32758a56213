using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MySnake;
using NBJson;

namespace cshook
{
    /// <summary>
    /// The hook that the injector loads into the game.
    /// </summary>
    public class cshook
    {
        static readonly object logLock = new object();

        /// <summary>
        /// Appends the message as one line to cshook.log in the working directory. The hook's
        /// threads share the file, so one write at a time.
        /// </summary>
        public static void LOG(string msg)
        {
            lock (logLock)
                File.AppendAllText("cshook.log", msg + Environment.NewLine);
        }

        /// <summary>
        /// Called by the injector. Listens on 127.0.0.1 at the port in CSHOOK_PORT (8888 when
        /// unset), serves each client on a background thread and returns at once.
        /// </summary>
        public static void Load()
        {
            string port = Environment.GetEnvironmentVariable("CSHOOK_PORT");
            TcpListener listener = new TcpListener(IPAddress.Loopback, string.IsNullOrEmpty(port) ? 8888 : int.Parse(port, CultureInfo.InvariantCulture));
            listener.Start();
            Thread accept = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            });
            accept.IsBackground = true;
            accept.Start();
        }

        /// <summary>
        /// Answers each line the client sends with one line of JSON until it closes.
        /// </summary>
        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (StreamReader reader = new StreamReader(client.GetStream()))
                using (StreamWriter writer = new StreamWriter(client.GetStream()))
                {
                    writer.AutoFlush = true;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        writer.WriteLine(Dispatch(line).ToJson());
                }
            }
            catch (IOException ex)
            {
                LOG(ex.ToString());
            }
        }

        /// <summary>
        /// Runs one command line: the CMD number, then its arguments, separated by spaces. A
        /// number that is no CMD, or arguments that don't parse, answer "status": -1.
        /// </summary>
        internal static JsonData Dispatch(string line)
        {
            try
            {
                string[] args = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                RuntimeGameServer server = RuntimeGameServer.GetInstance();
                switch ((CMD)int.Parse(args[0], CultureInfo.InvariantCulture))
                {
                    case CMD.GET_CURENERGY: return server.GetCurrentEnergy_Json();
                    case CMD.GET_ISDEAD: return server.GetIsDead_Json();
                    case CMD.MOVE: return server.Move(Arg(args, 1), Arg(args, 2));
                    case CMD.RESTART: return server.Restart();
                    case CMD.GET_MAPINFO: return server.GetMapInfo_Json();
                    case CMD.GET_ALLSNAKEINFO: return server.GetAllSnakeInfo_Json();
                    case CMD.GET_ALLDEADFOODS: return server.GetAllDeadFoods_Json();
                    case CMD.GET_ALLACCFOODS: return server.GetAllAccFoods_Json();
                    case CMD.GET_ALLNOTMOVABLEFOODS: return server.GetAllNotMovableFoods_Json();
                    case CMD.GET_NEARBYFOODS: return server.GetNearByFoods(Arg(args, 1), Arg(args, 2), Arg(args, 3));
                    case CMD.GET_ALLMOVABLEFOODS: return server.GetAllMovableFoods_Json();
                }
                throw new ArgumentException("No CMD has the number " + args[0]);
            }
            catch (Exception ex)
            {
                LOG(ex.ToString());
                JsonData ret = new JsonData();
                ret["status"] = -1;
                return ret;
            }
        }

        static float Arg(string[] args, int index)
        {
            return float.Parse(args[index], CultureInfo.InvariantCulture);
        }
    }
}
